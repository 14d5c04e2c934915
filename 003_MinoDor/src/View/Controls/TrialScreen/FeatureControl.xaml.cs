/*
 * A feature line control whose XAML binds to its own Text string and CheckMarkBrush, through a
 * data context that points back at the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MinoDor.View.Controls.TrialScreen
{
  /// <summary>
  /// Interaction logic for FeatureControl.xaml
  /// </summary>
  public partial class FeatureControl : UserControl
  {
    public FeatureControl()
    {
      // After the XAML is loaded, its root element gets this control as data context, so bindings
      // resolve to the properties below.
      InitializeComponent();
      ((FrameworkElement) Content).DataContext = this;
    }

    public static readonly DependencyProperty TextProperty  = DependencyProperty.Register("Text", typeof(string), typeof(FeatureControl));

    public string Text
    {
      get { return (string) GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    /// <summary>
    /// Instances that never set a brush draw the check mark green.
    /// </summary>
    public static readonly DependencyProperty CheckMarkBrushProperty   = DependencyProperty.Register("CheckMarkBrush", typeof(Brush), typeof(FeatureControl), new UIPropertyMetadata(Brushes.Green));

    public Brush CheckMarkBrush
    {
      get { return (Brush) GetValue(CheckMarkBrushProperty); }
      set { SetValue(CheckMarkBrushProperty, value); }
    }
  }
}
