/*
 * Settings page whose view model asks it to close. A CloseSettings event from the
 * SettingsViewModel closes the window that hosts this view.
 */
using System.Windows;
using System.Windows.Controls;

namespace PhotoSort.View.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public event PritaNix.Controls.Dialogs.AbMessageBox.Interfaces.ButtonClicked ButtonClicked;

        public SettingsView()
        {
            // The cast below expects InitializeComponent to have set the DataContext to a
            // SettingsViewModel.
            InitializeComponent();
            ((ViewModel.ViewModels.SettingsViewModel)DataContext).CloseSettings += CloseSettingView;
        }

        private void CloseSettingView()
        {
            // The host window is found through the visual parent.
            var window = Window.GetWindow(VisualParent);
            window.Close();
        }
    }
}
