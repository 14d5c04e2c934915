using System.Windows;
using PhotoSort.ViewModel.ViewModels;

namespace PhotoSort.View.Controls.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialPopup.xaml: the window of the step-by-step tour.
    /// </summary>
    public partial class TutorialPopup : Window
    {
        public TutorialPopup()
        {
            // The view model's close button closes this window.
            var viewModel = new TutorialViewModel { TutorialWindow = this };
            viewModel.CloseTutorial += Close;
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
