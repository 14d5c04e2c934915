using System;
using PritaNix.Controls.Dialogs.AbMessageBox.Commands;
using PritaNix.Controls.Dialogs.AbMessageBox.Enums;
using PritaNix.Controls.Dialogs.AbMessageBox.Interfaces;
using PritaNix.Controls.Dialogs.AbMessageBox.View;
using PritaNix.Controls.Dialogs.AbMessageBox.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PritaNix.Controls.Dialogs.AbMessageBox.Helper;

namespace PritaNix.Controls.Dialogs.AbMessageBox
{
    /// <summary>
    /// Static entry point for every message box. Window variants (ShowDialog, Show, ShowAsync) open
    /// an AbMessageBoxWindow, and the ShowInternal variants place an AbMessageBoxControl inside an
    /// AbMessageBoxPanel of the main window. Every call builds a fresh view model and view, so no
    /// state is shared between boxes except the cached panel list.
    /// </summary>
    public static class AbMessageBox
    {
        #region Members

        /// <summary>
        /// Cache of the panels found in the main window's visual tree. It is filled lazily by
        /// GetMessageBoxPanel and is searched again only while it is null or empty, so panels added
        /// to the tree later are not picked up automatically.
        /// </summary>
        private static List<AbMessageBoxPanel> _messageBoxPanels;

        #endregion // Members

        #region Properties

        /// <summary>
        /// Gets the custom added message box panels.
        /// </summary>
        public static List<AbMessageBoxPanel> CustomAddedMessageBoxPanels { get; } = new List<AbMessageBoxPanel>();

        #endregion // Properties

        #region Functions

        #region MainOwner

        #region ShowDialog

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static MessageBoxResult ShowDialog(string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            return AbMessageBox.ShowDialog(null, text, caption, buttons, image, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static MessageBoxResult ShowDialog(Window owner, string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            return ShowDialogIntern(owner, text, caption, null, buttons, image, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static MessageBoxResult ShowDialog(UserControl customMessageBoxContent, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            return ShowDialog(null, customMessageBoxContent, caption, buttons, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static MessageBoxResult ShowDialog(Window owner, UserControl customMessageBoxContent, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            // Custom content replaces the text and symbol, so the image is forced to None here.
            return ShowDialogIntern(owner, null, caption, customMessageBoxContent, buttons, AbMessageBoxImage.None, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        private static MessageBoxResult ShowDialogIntern(Window owner, string text, string caption, UserControl customMessageBoxContent, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            // A null owner centres the box on the screen, and a given owner centres it on that
            // owner.
            var messageBox = GetMessageBoxWindow(owner);

            // This passes false for enforceTitlebar because the window supplies its own chrome.
            var viewModel = CreateViewModel(text, caption, customMessageBoxContent, buttons, image, okText, cancelText, yesText, noText, false, isCloseButtonVisible);
            // This must be set before the DataContext is assigned so the view sees window mode
            // when it binds.
            viewModel.IsWindowMode = true;

            // Assigning the DataContext fires the window's DataContextChanged handler, which
            // replaces ButtonClickedCommand with one that sets Result and DialogResult. Any
            // command set on the view model before this line is overwritten.
            messageBox.DataContext = viewModel;

            // This blocks the calling UI thread until the window closes. The call must run on the
            // dispatcher thread.
            messageBox.ShowDialog();

            // If the window is closed without a button, Result keeps its default,
            // MessageBoxResult.None.
            return messageBox.Result;
        }

        #endregion // ShowDialog

        #region Show

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        public static void Show(string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, ReadyFunc func = null, bool isCloseButtonVisible = true)
        {
            Show(null, text, caption, buttons, image, okText, cancelText, yesText, noText, func, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        public static void Show(Window owner, string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, ReadyFunc func = null, bool isCloseButtonVisible = true)
        {
            // This passes a null custom content, so the text and image are used.
            ShowIntern(owner, text, caption, null, buttons, image, okText, cancelText, yesText, noText, isCloseButtonVisible, func);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        public static void Show(UserControl customMessageBoxContent, string caption, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, ReadyFunc func = null, bool isCloseButtonVisible = true)
        {
            Show(null, customMessageBoxContent, caption, buttons, okText, cancelText, yesText, noText, func, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        public static void Show(Window owner, UserControl customMessageBoxContent, string caption, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, ReadyFunc func = null, bool isCloseButtonVisible = true)
        {
            // The image is None because custom content replaces the text and symbol.
            ShowIntern(owner, null, caption, customMessageBoxContent, buttons, AbMessageBoxImage.None, okText, cancelText, yesText, noText, isCloseButtonVisible, func);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        private static void ShowIntern(Window owner, string text, string caption, UserControl customMessageBoxContent, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true, ReadyFunc func = null)
        {
            // The window is created on the calling thread. Later it is shown through
            // Application.Current.Dispatcher, so the caller is expected to be the UI thread.
            var messageBox = GetMessageBoxWindow(owner);

            var viewModel = CreateViewModel(text, caption, customMessageBoxContent, buttons, image, okText, cancelText, yesText, noText, isCloseButtonVisible: isCloseButtonVisible);
            viewModel.IsWindowMode = true;

            // This assignment runs the window's DataContextChanged handler. That handler installs
            // its own command, which the background task overwrites below.
            messageBox.DataContext = viewModel;

            // The wait runs on a pool thread so Show returns at once and the UI thread stays free
            // to process the window.
            Task.Factory.StartNew(() =>
            {
                // This stays None when the window is closed without clicking a button, and func
                // then receives None.
                var result = MessageBoxResult.None;

                try
                {
                    using var wait = new System.Threading.ManualResetEvent(false);

                    // This replaces the window's DialogResult-based command. DialogResult can only
                    // be set on a modal window and would throw for a window opened with Show. The
                    // result is captured here and the window is then closed.
                    viewModel.ButtonClickedCommand = new AbMessageBoxResultCommand(r =>
                    {
                        // This is written before Close so that the Closed handler sees the clicked
                        // value.
                        result = r;
                        messageBox.Close();
                    });

                    // Hooking Closed and calling Show must happen on the UI thread that owns the
                    // window.
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        // Subscribing before Show guarantees that func runs exactly once for every
                        // way the window closes, including the close button.
                        messageBox.Closed += (sender, args) =>
                        {
                            // Call return function
                            func?.Invoke(result);
                            // This releases the pool thread that is waiting below. Without it the
                            // task would block forever.
                            wait.Set();
                        };

                        messageBox.Show();
                    });

                    // This holds the pool thread until the window has closed, which keeps the
                    // captured result and event alive.
                    wait.WaitOne();
                }
                catch (TaskCanceledException)
                {
                    // This path is taken only if a TaskCanceledException escapes the Invoke above.
                    messageBox.Close();
                }
            });
        }

        #endregion // Show

        #region ShowAsync

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static async Task<MessageBoxResult> ShowAsync(string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            return await ShowAsync(null, text, caption, buttons, image, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static async Task<MessageBoxResult> ShowAsync(Window owner, string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            // This passes a null custom content, so the text and image are shown.
            return await ShowAsyncIntern(owner, text, caption, null, buttons, image, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static async Task<MessageBoxResult> ShowAsync(UserControl customMessageBoxContent, string caption, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            return await ShowAsync(null, customMessageBoxContent, caption, buttons, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static async Task<MessageBoxResult> ShowAsync(Window owner, UserControl customMessageBoxContent, string caption, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            // The image is None because custom content takes the place of the text and symbol.
            return await ShowAsyncIntern(owner, null, caption, customMessageBoxContent, buttons, AbMessageBoxImage.None, okText, cancelText, yesText, noText, isCloseButtonVisible);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        private static async Task<MessageBoxResult> ShowAsyncIntern(Window owner, string text, string caption, UserControl customMessageBoxContent, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool isCloseButtonVisible = true)
        {
            // The pool thread blocks on the event, so awaiting this task never blocks the UI
            // thread.
            return await Task<MessageBoxResult>.Factory.StartNew(() =>
            {
                // This defaults to Cancel and is returned if the dispatcher call is cancelled
                // before any button is clicked.
                var result = MessageBoxResult.Cancel;

                try
                {
                    using var wait = new System.Threading.ManualResetEvent(false);

                    // The handler runs from the window's Closed event on the UI thread, stores the
                    // value and wakes the waiting pool thread.
                    ReadyFunc handler = r =>
                    {
                        result = r;
                        wait.Set();
                    };

                    // ShowIntern creates a Window, so it has to run on the UI thread. Invoke
                    // returns once the window is shown, because ShowIntern starts its own task and
                    // does not block.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // ShowIntern itself starts a second pool task. Each ShowAsync call
                        // therefore holds two pool threads until the box closes.
                        ShowIntern(owner, text, caption, customMessageBoxContent, buttons, image, okText, cancelText, yesText, noText, isCloseButtonVisible, func: handler);
                    });

                    // This waits until the box is closed. A close without a button sets the result
                    // to None, not Cancel.
                    wait.WaitOne();

                    return result;
                }
                catch (TaskCanceledException)
                {
                    // The cancelled path returns the Cancel default.
                    return result;
                }
            });
        }

        #endregion // ShowAsync

        #endregion // MainOwner

        #region CustomOwner

        #region ShowInternal

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="enforceTitlebar">Forces a title bar even if caption is <see langword="null"/> or empty.</param>
        /// <param name="panelName">The panel name to be rendered inside.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        public static void ShowInternal(string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool enforceTitlebar = false, string panelName = null, ReadyFunc func = null, bool isCloseButtonVisible = true)
        {
            // A null custom content means the text and image are rendered inside the panel.
            ShowInternalIntern(text, caption, null, buttons, image, okText, cancelText, yesText, noText, enforceTitlebar, panelName, isCloseButtonVisible, func);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="enforceTitlebar">Forces a title bar even if caption is <see langword="null"/> or empty.</param>
        /// <param name="panelName">The panel name to be rendered inside.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        public static void ShowInternal(UserControl customMessageBoxContent, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool enforceTitlebar = false, string panelName = null, ReadyFunc func = null, bool isCloseButtonVisible = true)
        {
            // The image is None because custom content replaces the text and symbol.
            ShowInternalIntern(null, caption, customMessageBoxContent, buttons, AbMessageBoxImage.None, okText, cancelText, yesText, noText, enforceTitlebar, panelName, isCloseButtonVisible, func);
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns the messagebox.
        /// </summary>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="enforceTitlebar">Forces a title bar even if caption is <see langword="null"/> or empty.</param>
        /// <param name="panelName">The panel name to be rendered inside.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <param name="func">The function that is called when the user closes the message box.</param>
        private static void ShowInternalIntern(string text, string caption, UserControl customMessageBoxContent, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool enforceTitlebar = false, string panelName = null, bool isCloseButtonVisible = true, ReadyFunc func = null)
        {
            // This has to run on the UI thread, because panel lookup walks the main window's
            // visual tree and may insert a new panel.
            var panel = GetMessageBoxPanel(panelName);
            // Overlay mode uses the bare control, not a window. IsWindowMode stays at its default.
            var messageBox = new AbMessageBoxControl();

            var viewModel = CreateViewModel(text, caption, customMessageBoxContent, buttons, image, okText, cancelText, yesText, noText, enforceTitlebar, isCloseButtonVisible);
            messageBox.DataContext = viewModel;

            // The whole close is done here because no window exists. Removing the control before
            // calling func lets func open a follow-up box in the same panel without the old one
            // still showing.
            viewModel.ButtonClickedCommand = new AbMessageBoxResultCommand(result =>
            {
                // Close
                panel.MainPanel.Children.Remove(messageBox);

                // Call return function
                func?.Invoke(result);
            });

            // Adding the control triggers the panel's ChildrenChanged, which sets HasChildren to
            // true.
            panel.MainPanel.Children.Add(messageBox);
        }

        #endregion // ShowInternal

        #region ShowInternalAsync

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="enforceTitlebar">Forces a title bar even if caption is <see langword="null"/> or empty.</param>
        /// <param name="panelName">The panel name to be rendered inside.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static async Task<MessageBoxResult> ShowInternalAsync(string text, string caption = null, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool enforceTitlebar = false, string panelName = null, bool isCloseButtonVisible = true)
        {
            // A pool thread waits so the UI thread stays free to handle clicks in the overlay.
            return await Task<MessageBoxResult>.Factory.StartNew(() =>
            {
                // This is returned only when the dispatcher call is cancelled. Overlay boxes
                // always report the clicked button because they close only through the command.
                var result = MessageBoxResult.Cancel;

                try
                {
                    using var wait = new System.Threading.ManualResetEvent(false);

                    ReadyFunc handler = r =>
                    {
                        result = r;
                        wait.Set();
                    };

                    // The overlay must be created and added on the UI thread. Invoke returns as
                    // soon as it is in the panel.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ShowInternalIntern(text, caption, null, buttons, image, okText, cancelText, yesText, noText, enforceTitlebar, panelName, isCloseButtonVisible, handler);
                    });

                    // This is released by the handler when a button in the overlay is clicked.
                    wait.WaitOne();

                    return result;
                }
                catch (TaskCanceledException)
                {
                    return result;
                }
            });
        }

        /// <summary>
        /// Shows a message box that has a message, title bar caption, button, and symbol and returns a result.
        /// </summary>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="enforceTitlebar">Forces a title bar even if caption is <see langword="null"/> or empty.</param>
        /// <param name="panelName">The panel name to be rendered inside.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The result of the message box.<br />Is one of the following <see cref="MessageBoxResult"/> values: OK, Cancel, Yes, No.</returns>
        public static async Task<MessageBoxResult> ShowInternalAsync(UserControl customMessageBoxContent, string caption, MessageBoxButton buttons = MessageBoxButton.OK, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool enforceTitlebar = false, string panelName = null, bool isCloseButtonVisible = true)
        {
            // This does the same as the text variant but with custom content. It calls
            // ShowInternalIntern directly with a null text.
            return await Task<MessageBoxResult>.Factory.StartNew(() =>
            {
                // Cancel is the fallback returned if the dispatcher call is cancelled.
                var result = MessageBoxResult.Cancel;

                try
                {
                    using var wait = new System.Threading.ManualResetEvent(false);

                    ReadyFunc handler = r =>
                    {
                        result = r;
                        wait.Set();
                    };

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The image is None because custom content replaces the symbol.
                        ShowInternalIntern(null, caption, customMessageBoxContent, buttons, AbMessageBoxImage.None, okText, cancelText, yesText, noText, enforceTitlebar, panelName, isCloseButtonVisible, handler);
                    });

                    // This blocks the pool thread until an overlay button is clicked.
                    wait.WaitOne();

                    return result;
                }
                catch (TaskCanceledException)
                {
                    return result;
                }
            });
        }

        #endregion // ShowInternalAsync

        #endregion // CustomOwner

        #region Helper

        /// <summary>
        /// Creates the view model.
        /// </summary>
        /// <param name="text">A text expressing the scope of the message to be displayed.</param>
        /// <param name="caption">The title to be displayed in the title bar of the message box.</param>
        /// <param name="customMessageBoxContent">The custom message box content.</param>
        /// <param name="buttons">Value indicating the button(s) to be displayed on the message box.</param>
        /// <param name="image">Value indicating the symbol to be displayed on the message box.</param>
        /// <param name="okText">The text to be displayed on the ok button.</param>
        /// <param name="cancelText">The text to be displayed on the cancel button.</param>
        /// <param name="yesText">The text to be displayed on the yes button.</param>
        /// <param name="noText">The text to be displayed on the no button.</param>
        /// <param name="enforceTitlebar">Enforces the title bar.</param>
        /// <param name="isCloseButtonVisible">Specifies whether the close button is visible.</param>
        /// <returns>The view model.</returns>
        private static AbMessageBoxViewModel CreateViewModel(string text, string caption, UserControl customMessageBoxContent, MessageBoxButton buttons = MessageBoxButton.OK, AbMessageBoxImage image = AbMessageBoxImage.Info, string okText = null, string cancelText = null, string yesText = null, string noText = null, bool enforceTitlebar = false, bool isCloseButtonVisible = true)
        {
            // Text and image are set only without custom content, so the custom view always wins
            // when both are given.
            var viewModel = new AbMessageBoxViewModel();

            // When custom content is present, Text and Image keep their defaults and any text
            // argument is ignored.
            if (customMessageBoxContent != null)
            {
                viewModel.CustomMessageBoxContent = customMessageBoxContent;

                // Content with its own buttons closes the box with the result it reports, through
                // the command the caller installs. The handler serves this one box only.
                if (customMessageBoxContent is IAbMessageBoxResultCommand resultCommand)
                {
                    ButtonClicked handler = null;
                    handler = (sender, args) =>
                    {
                        resultCommand.ButtonClicked -= handler;
                        viewModel.ButtonClickedCommand?.Execute(args.Result);
                    };
                    resultCommand.ButtonClicked += handler;
                }
            }
            else
            {
                viewModel.Text = text;
                viewModel.Image = image;
            }
            // Null button texts are passed through unchanged. Any fallback labels are left to the
            // view model.
            viewModel.Caption = caption;
            viewModel.Buttons = buttons;
            viewModel.OkText = okText;
            viewModel.YesText = yesText;
            viewModel.NoText = noText;
            viewModel.CancelText = cancelText;
            viewModel.EnforceTitlebar = enforceTitlebar;
            viewModel.IsCloseButtonVisible = isCloseButtonVisible;

            return viewModel;
        }

        /// <summary>
        /// Gets the message box window.
        /// </summary>
        /// <param name="owner">Owner of the message box.</param>
        /// <returns>The initialized message box window.</returns>
        private static AbMessageBoxWindow GetMessageBoxWindow(Window owner)
        {
            // A new window is made for every call. Windows are never reused, because a closed WPF
            // window cannot be shown again.
            var messageBox = new AbMessageBoxWindow();

            if (owner != null)
            {
                // Setting Owner keeps the box above its owner and ties its lifetime to that owner.
                messageBox.Owner = owner;
                messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            return messageBox;
        }

        /// <summary>
        /// Gets the message box panel.
        /// </summary>
        /// <param name="panelIdentifier">The panel identifier.</param>
        /// <returns>The corresponding panel.</returns>
        private static AbMessageBoxPanel GetMessageBoxPanel(string panelIdentifier)
        {
            // Discovery runs again whenever the cache is empty. A list found once is never
            // refreshed.
            if (_messageBoxPanels == null || _messageBoxPanels.Count == 0)
            {
                _messageBoxPanels = new List<AbMessageBoxPanel>();
                // The search starts at the main window, so Application.Current.MainWindow must
                // already be set and loaded.
                AbMessageBoxPanelHelper.FindAbMessageBoxPanels(Application.Current.MainWindow, ref _messageBoxPanels, 0);

                // If the tree has no panel, one is created so an overlay always has a host.
                if (_messageBoxPanels.Count == 0)
                {
                    _messageBoxPanels.Add(AbMessageBoxPanelHelper.AddMessageBoxPanelToVisualTree());
                }
            }

            // The fast path applies when there is exactly one discovered panel and no custom
            // panels. panelName is then ignored.
            if (_messageBoxPanels.Count == 1 && CustomAddedMessageBoxPanels.Count == 0)
                return _messageBoxPanels[0];

            // A blank or whitespace name skips the lookup and falls through to the highest panel.
            if (!string.IsNullOrWhiteSpace(panelIdentifier))
            {
                // The comparison is ordinal and case-sensitive. Discovered panels are searched
                // before custom-added ones, so a duplicate identifier resolves to the discovered
                // panel.
                var foundPanel = _messageBoxPanels.Find(p => string.Equals(p.Identifier, panelIdentifier));

                if (foundPanel != null)
                    return foundPanel;

                foundPanel = CustomAddedMessageBoxPanels.Find(p => string.Equals(p.Identifier, panelIdentifier));

                if (foundPanel != null)
                    return foundPanel;
            }

            // An unknown or missing name falls back to the panel chosen by GetHighestPanel from
            // the discovered list, never from the custom-added list.
            return AbMessageBoxPanelHelper.GetHighestPanel(_messageBoxPanels);
        }

        #endregion // Helper

        #endregion // Functions
    }
}
