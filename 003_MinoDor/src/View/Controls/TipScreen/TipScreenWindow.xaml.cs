using System;
using System.Windows;
using AlbeLix.Helper;
using MinoDor.Model.TipScreen;

namespace MinoDor.View.Controls.TipScreen
{
    /// <summary>
    /// Interaction logic for TipScreenWindow.xaml
    /// </summary>
    public partial class TipScreenWindow : Window
    {
        public TipScreenWindow(TipScreenParameter parameter)
        {
            // Starts at the largest size so the tip screen measures against maximum room;
            // ResizeToContent shrinks the window once loaded.
            Width = int.MaxValue;
            Height = int.MaxValue;
            DataContext = parameter;
            InitializeComponent();

            if (parameter?.WindowStartupLocation == WindowStartupLocation.CenterScreen)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Feature texts follow their resources, so a language change reaches them.
            if (!string.IsNullOrEmpty(parameter?.Feature1Key))
            {
                TipFunctionLimitationScreen.SetResourceReference(TipFunctionLimitationScreen.Feature1Property, parameter.Feature1Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature2Key))
            {
                TipFunctionLimitationScreen.SetResourceReference(TipFunctionLimitationScreen.Feature2Property, parameter.Feature2Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature3Key))
            {
                TipFunctionLimitationScreen.SetResourceReference(TipFunctionLimitationScreen.Feature3Property, parameter.Feature3Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature4Key))
            {
                TipFunctionLimitationScreen.SetResourceReference(TipFunctionLimitationScreen.Feature4Property, parameter.Feature4Key);
            }
            if (!string.IsNullOrEmpty(parameter?.Feature5Key))
            {
                TipFunctionLimitationScreen.SetResourceReference(TipFunctionLimitationScreen.Feature5Property, parameter.Feature5Key);
            }

            TipFunctionLimitationScreen.Language = parameter?.Language;
        }

        private void TipFunctionLimitationScreen_OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.ResizeToContent(this, TipFunctionLimitationScreen, false);
        }

        /// <summary>
        /// Closes the window when the tip screen raises OnClose after either button.
        /// </summary>
        private void TipFunctionLimitationScreen_OnClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
