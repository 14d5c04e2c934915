using System;
using System.Windows;
using CytaLin.Commons.Interfaces;

namespace MinoDor.View.Controls.LanveNexRegistration
{
    /// <summary>
    /// Interaction logic for LanvenexRegistrationWindow.xaml
    /// </summary>
    public partial class LanvenexRegistrationWindow : Window
    {
        private readonly string _appName;
        private readonly string _userMail;
        private readonly ICytaLin _logger;

        public LanvenexRegistrationWindow(string appName, string userMail, ICytaLin logger)
        {
            _appName = appName;
            _userMail = userMail;
            _logger = logger;
            InitializeComponent();
            AppNameTextBlock.Text = appName;
        }

        /// <summary>
        /// Checks the serial online; only a positive answer of the licence server closes the window
        /// with DialogResult true. A refusal or a failed request leaves the window open with a
        /// message; Cancel closes it with false.
        /// </summary>
        private async void OnActivateClick(object sender, RoutedEventArgs e)
        {
            var serial = SerialTextBox.Text?.Trim();
            if (string.IsNullOrEmpty(serial))
            {
                ErrorTextBlock.Text = "Please enter a serial number.";
                return;
            }

            ActivateButton.IsEnabled = false;
            ErrorTextBlock.Text = null;
            try
            {
                if (await Model.LanvenexRegistration.LanvenexRegistration.SerialOnlineCheck(_appName, serial, _userMail))
                {
                    DialogResult = true;
                    return;
                }

                _logger?.Info("Serial was not accepted by the activation server.");
                ErrorTextBlock.Text = "Activation failed: the serial number was not accepted.";
            }
            catch (Exception exception)
            {
                _logger?.Error("Online serial check failed.", exception);
                ErrorTextBlock.Text = "Activation failed: the activation server could not be reached.";
            }
            finally
            {
                ActivateButton.IsEnabled = true;
            }
        }
    }
}
