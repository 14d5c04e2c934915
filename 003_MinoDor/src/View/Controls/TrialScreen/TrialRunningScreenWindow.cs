/*
 * A window that shows a TrialRunningScreen set up from a TrialScreenParameter. The parameter
 * becomes the DataContext, and its non-empty keys are bound as resource references to the
 * control's feature and introduction texts. The window closes when the control raises OnClose, and
 * it is resized to the control once loaded.
 */
using System;
using System.Windows;
using AlbeLix.Extensions;
using AlbeLix.Helper;
using MinoDor.Model.TrialScreen;
using AbLanguage;

namespace MinoDor.View.Controls.TrialScreen
{
    /// <summary>
    /// Interaction logic for TrialRunningScreenWindow.xaml
    /// </summary>
    public partial class TrialRunningScreenWindow
    {
        public TrialRunningScreenWindow(TrialScreenParameter parameter)
        {
            Width = Int32.MaxValue;
            Height = Int32.MaxValue;
            // Assigned before InitializeComponent, so bindings created from the XAML already find
            // the parameter.
            this.DataContext = parameter;
            InitializeComponent();
            // Only CenterScreen is copied from the parameter; any other value, or a null
            // parameter, keeps the window's own startup location.
            if (parameter?.WindowStartupLocation == WindowStartupLocation.CenterScreen)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // A resource reference follows the key dynamically, so the text changes when the
            // resources behind the key change. An empty key leaves the property at its default.
            if (!string.IsNullOrEmpty(parameter?.Feature1Key))
            {
                TrialRunningScreen.SetResourceReference(global::MinoDor.View.Controls.TrialScreen.TrialRunningScreen.Feature1Property, parameter.Feature1Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature2Key))
            {
                TrialRunningScreen.SetResourceReference(global::MinoDor.View.Controls.TrialScreen.TrialRunningScreen.Feature2Property, parameter.Feature2Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature3Key))
            {
                TrialRunningScreen.SetResourceReference(global::MinoDor.View.Controls.TrialScreen.TrialRunningScreen.Feature3Property, parameter.Feature3Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature4Key))
            {
                TrialRunningScreen.SetResourceReference(global::MinoDor.View.Controls.TrialScreen.TrialRunningScreen.Feature4Property, parameter.Feature4Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature5Key))
            {
                TrialRunningScreen.SetResourceReference(global::MinoDor.View.Controls.TrialScreen.TrialRunningScreen.Feature5Property, parameter.Feature5Key);
            }

            if (!string.IsNullOrEmpty(parameter?.OptionalIntroductionKey))
            {
                TrialRunningScreen.SetResourceReference(global::MinoDor.View.Controls.TrialScreen.TrialRunningScreen.AdditionalTextProperty, parameter.OptionalIntroductionKey);
            }

            // Assigned after the texts are bound; a null parameter assigns a null Language.
            TrialRunningScreen.Language = parameter?.Language;
        }

        private void TrialRunningScreen_OnOnClose(object sender, EventArgs e)
        {
            // The control only raises OnClose, so the window closes itself here.
            Close();
        }

        private void TrialRunningScreen_OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.ResizeToContent(this, TrialRunningScreen, false);
        }
    }
}
