/*
 * Code-behind for the path settings control, which only builds its XAML-defined layout through
 * InitializeComponent when constructed.
 */
using System.Windows;
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using Ookii.Dialogs.Wpf;

namespace PhotoSort.View.Controls
{
  /// <summary>
  ///   Interaction logic for PathSettings.xaml
  /// </summary>
  public partial class PathSettings : UserControl
  {
    public PathSettings()
    {
      InitializeComponent();
    }
  }
}
