/*
 * Hosts the end-of-trial control in a window. It passes the control the discount flag,
 * resource-bound feature texts and the language from a TrialScreenParameter, which is also the
 * window's data context for its XAML bindings. Language is assigned after the other values so the
 * control's computed texts are refreshed with them in place, and the control's close event closes
 * the window.
 */
using System.Windows;
using AlbeLix.Helper;
using MinoDor.Model.TrialScreen;

namespace MinoDor.View.Controls.TrialScreen
{
    /// <summary>
    /// Interaction logic for TrialOverScreenWindow.xaml
    /// </summary>
    public partial class TrialOverScreenWindow
    {
        public TrialOverScreenWindow(TrialScreenParameter parameter, bool firstTimeDiscount)
        {
            // Both sizes start at int.MaxValue before the XAML loads; the Loaded handler later
            // calls ResizeToContent with the control.
            Width = int.MaxValue;
            Height = int.MaxValue;
            // Set before InitializeComponent so bindings created while the XAML loads already see
            // the parameter.
            DataContext = parameter;
            
            InitializeComponent();

            // Any other startup location in the parameter, or a null parameter, keeps the window's
            // own setting.
            if (parameter?.WindowStartupLocation == WindowStartupLocation.CenterScreen)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            TrialOverScreen.FirstTimeDiscount = firstTimeDiscount;

            // SetResourceReference makes the feature text follow later changes to the resource
            // under that key. An empty or absent key leaves the property at null.
            if (!string.IsNullOrEmpty(parameter?.Feature1Key))
            {
                TrialOverScreen.SetResourceReference(TrialOverScreen.Feature1Property, parameter.Feature1Key);
            }
            
            if (!string.IsNullOrEmpty(parameter?.Feature2Key))
            {
                TrialOverScreen.SetResourceReference(TrialOverScreen.Feature2Property, parameter.Feature2Key);
            }
            
            if (!string.IsNullOrEmpty(parameter?.Feature3Key))
            {
                TrialOverScreen.SetResourceReference(TrialOverScreen.Feature3Property, parameter.Feature3Key);
            }
            
            if (!string.IsNullOrEmpty(parameter?.Feature4Key))
            {
                TrialOverScreen.SetResourceReference(TrialOverScreen.Feature4Property, parameter.Feature4Key);
            }
            
            if (!string.IsNullOrEmpty(parameter?.Feature5Key))
            {
                TrialOverScreen.SetResourceReference(TrialOverScreen.Feature5Property, parameter.Feature5Key);
            }

            // A null parameter passes null here, which still raises the text notifications but
            // subscribes to no language.
            TrialOverScreen.Language = parameter?.Language;
        }

        private void TrialOverScreen_OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.ResizeToContent(this, TrialOverScreen, false);
        }

        /// <summary>
        /// Handles the control's OnClose, raised after either button, by closing the window.
        /// </summary>
        private void TrialOverScreen_OnClosed(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
