/*
 * Window that hosts a message box view model, turns the clicked button into Result and
 * DialogResult, and sizes itself to its content. AbMessageBox assigns the DataContext after
 * construction, which installs the button command here; the non-modal Show path then replaces that
 * command with its own. Once the control loads, the window measures it and centres itself over the
 * main window.
 */
using PritaNix.Controls.Dialogs.AbMessageBox.Commands;
using PritaNix.Controls.Dialogs.AbMessageBox.Enums;
using PritaNix.Controls.Dialogs.AbMessageBox.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
#pragma warning disable 1591

namespace PritaNix.Controls.Dialogs.AbMessageBox.View
{
    /// <summary>
    /// Interaction logic for AbMessageBoxWindow.xaml
    /// </summary>
    public partial class AbMessageBoxWindow : Window
    {
        /// <summary>
        /// Stays None until the button command runs; ShowDialog returns it after the window closes.
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        #region Constructor

        public AbMessageBoxWindow()
        {
            // Resize replaces this huge size with the measured content size once the control
            // loads.
            this.Width = int.MaxValue;
            this.Height = int.MaxValue;

            InitializeComponent();
        }

        #endregion // Constructor

        #region Functions

        #region Events

        private void AbMessageBoxWindow_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext is AbMessageBoxViewModel viewModel)
            {
                viewModel.ButtonClickedCommand = new AbMessageBoxResultCommand(result =>
                {
                    this.Result = result;

                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        // Setting DialogResult closes a window opened with ShowDialog; any other
                        // result closes the window explicitly below.
                        this.DialogResult = true;
                    }
                    else if (result == MessageBoxResult.Cancel || result == MessageBoxResult.No)
                    {
                        this.DialogResult = false;
                    }
                    else
                    {
                        this.DialogResult = null;
                        this.Close();
                    }
                });
            }
        }

        private void AbMessageBoxControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Resize();
        }

        #endregion // Events

        /// <summary>
        /// Resizes this window.
        /// </summary>
        private void Resize()
        {
            // Own centre is the fallback when there is no main window.
            var left = this.Left + this.Width / 2;
            var top = this.Top + this.Height / 2;

            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                var window = Application.Current.MainWindow;

                left = window.Left + window.Width / 2;
                top = window.Top + window.Height / 2;
            }

            this.AbMessageBoxControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // Measuring with unlimited space gives the natural width, plus 10.
            this.Width = AbMessageBoxControl.DesiredSize.Width + 10;

            this.AbMessageBoxControl.Measure(new Size(AbMessageBoxControl.ActualWidth, double.PositiveInfinity));
            // The height is measured against ActualWidth and the chrome's caption height is added.
            this.Height = this.AbMessageBoxControl.DesiredSize.Height + WindowChrome.GetWindowChrome(this).CaptionHeight;

            double newLeft = left - this.Width / 2;
            double newTop = top - this.Height / 2;

            // Clamped at 0: with the main window centre at 300 and a box 800 wide, newLeft is -100
            // and becomes 0.
            this.Left = newLeft > 0 ? newLeft : 0;
            this.Top = newTop > 0 ? newTop : 0;
        }

        #endregion // Functions
    }
}
