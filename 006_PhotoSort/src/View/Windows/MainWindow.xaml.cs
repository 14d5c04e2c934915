/*
 * Main window that binds to the MainViewModel singleton and shows import and export progress. It
 * registers four mediator tokens whose handlers play the "ProgressbarAnimationUp" or
 * "ProgressbarAnimationDown" storyboard from the resources of window. Each handler also sets the
 * sort view model's IsImportActive flag. The handlers queue their work on the dispatcher captured
 * in the constructor, so the UI changes run on the window's thread whichever thread sends the
 * message.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using PhotoSort.ViewModel.ViewModels;
using PhotoSort.Model.Mediator;

namespace PhotoSort.View.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private Dispatcher dispatcher;

        public MainWindow()
        {
            // The DataContext is set before InitializeComponent so the XAML bindings resolve
            // against the view model as soon as they are created.
            this.DataContext = MainViewModel.Instance;
            InitializeComponent();
            // The constructor runs on the thread that creates and owns the window, so this is that
            // thread's dispatcher.
            dispatcher = Dispatcher.CurrentDispatcher;

            // The handlers are registered for the lifetime of the Mediator singleton; the window
            // keeps no token to remove them.
            Mediator.Instance.Register(MediatorToken.StartImportLoadingAnimation, StartLoadingImportAnimation);
            Mediator.Instance.Register(MediatorToken.StopImportLoadingAnimation, StopLoadingImportAnimation);
            Mediator.Instance.Register(MediatorToken.StartExportLoadingAnimation, StartLoadingExportAnimation);
            Mediator.Instance.Register(MediatorToken.StopExportLoadingAnimation, StopLoadingExportAnimation);
        }

        private void StopLoadingImportAnimation(object arg1, object arg2)
        {
            // BeginInvoke queues the work and returns, so the sender of the message does not wait
            // for the animation.
            dispatcher.BeginInvoke(new Action(() =>
            {
                MainViewModel.Instance.SortViewModel.IsImportActive = false;
                var animation = (System.Windows.Media.Animation.Storyboard)window.Resources["ProgressbarAnimationDown"];
                animation.Begin();
            }));
        }

        private void StopLoadingExportAnimation(object arg1, object arg2)
        {
            dispatcher.BeginInvoke(new Action(() =>
            {
                MainViewModel.Instance.SortViewModel.IsImportActive = false;
                var animation = (System.Windows.Media.Animation.Storyboard)window.Resources["ProgressbarAnimationDown"];
                animation.Begin();
            }));
        }

        private void StartLoadingExportAnimation(object arg1, object arg2)
        {
            dispatcher.BeginInvoke(new Action(() =>
            {
                MainViewModel.Instance.SortViewModel.IsImportActive = false;
                var animation = (System.Windows.Media.Animation.Storyboard)window.Resources["ProgressbarAnimationUp"];
                animation.Begin();
            }));
        }

        private void StartLoadingImportAnimation(object parameter1, object parameter2)
        {
            dispatcher.BeginInvoke(new Action(() =>
            {
                // Only this handler sets IsImportActive to true; the other three set it to false.
                MainViewModel.Instance.SortViewModel.IsImportActive = true;
                var animation = (System.Windows.Media.Animation.Storyboard)window.Resources["ProgressbarAnimationUp"];
                animation.Begin();
            }));
        }
    }
}
