using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PritaNix.Controls.Dialogs.AbMessageBox.Enums;
using PritaNix.Controls.Dialogs.AbMessageBox.Interfaces;

namespace PritaNix.Controls.Dialogs.AbMessageBox.ViewModel
{
    /// <summary>
    /// Data of one message box. AbMessageBox fills it before the view gets it as DataContext; only
    /// the button command is replaced afterwards, so only that one reports its change.
    /// </summary>
    public class AbMessageBoxViewModel : INotifyPropertyChanged
    {
        #region Members

        private string _okText;
        private string _yesText;
        private string _noText;
        private string _cancelText;
        private ICommand _buttonClickedCommand;

        #endregion // Members

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // Events

        #region Properties

        public string Text { get; set; }

        public string Caption { get; set; }

        public AbMessageBoxImage Image { get; set; }

        public MessageBoxButton Buttons { get; set; }

        public bool EnforceTitlebar { get; set; }

        public bool IsCloseButtonVisible { get; set; }

        public bool IsWindowMode { get; set; }

        public UserControl CustomMessageBoxContent { get; set; }

        /// <summary>
        /// A null button text gets the default label.
        /// </summary>
        public string OkText
        {
            get { return _okText ?? "OK"; }
            set { _okText = value; }
        }

        public string YesText
        {
            get { return _yesText ?? "Yes"; }
            set { _yesText = value; }
        }

        public string NoText
        {
            get { return _noText ?? "No"; }
            set { _noText = value; }
        }

        public string CancelText
        {
            get { return _cancelText ?? "Cancel"; }
            set { _cancelText = value; }
        }

        public Visibility OkVisibility => GetButtonVisibility(Buttons == MessageBoxButton.OK || Buttons == MessageBoxButton.OKCancel);

        public Visibility YesVisibility => GetButtonVisibility(Buttons == MessageBoxButton.YesNo || Buttons == MessageBoxButton.YesNoCancel);

        public Visibility NoVisibility => GetButtonVisibility(Buttons == MessageBoxButton.YesNo || Buttons == MessageBoxButton.YesNoCancel);

        public Visibility CancelVisibility => GetButtonVisibility(Buttons == MessageBoxButton.OKCancel || Buttons == MessageBoxButton.YesNoCancel);

        /// <summary>
        /// Called with the clicked MessageBoxResult; the view's buttons and a custom content's
        /// ButtonClicked both go through it.
        /// </summary>
        public ICommand ButtonClickedCommand
        {
            get { return _buttonClickedCommand; }
            set
            {
                _buttonClickedCommand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ButtonClickedCommand)));
            }
        }

        #endregion // Properties

        #region Functions

        /// <summary>
        /// A button shows when Buttons holds it, unless the custom content brings its own buttons.
        /// </summary>
        private Visibility GetButtonVisibility(bool isInButtons)
        {
            return isInButtons && !(CustomMessageBoxContent is IAbMessageBoxResultCommand) ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion // Functions
    }
}
