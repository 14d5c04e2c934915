/*
 * Runs a six-page tutorial popup as a simple state machine. _currentStepType records the current
 * page, and CurrentStep and TutorialStepTitle hold the control and translated title the view binds
 * to. BackCommand and ContinueCommand move one page through a switch, and each move ends in
 * ManageButtonVisibility, which sets the three buttons from the new page. CloseCommand passes
 * closing on to whatever handler is assigned to CloseTutorial. The ShowHelpAtStart checkbox writes
 * straight through to the application settings.
 */
using System.Windows;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using MinoDor;
using PhotoSort.View.Controls;
using PhotoSort.View.Controls.Tutorial;

namespace PhotoSort.ViewModel.ViewModels
{
	public class TutorialViewModel : BaseViewModel
	{
		private enum Step
		{
			Step1_CreateAlbum,
			Step2_ImportImages,
			Step3_CreateCategory,
			Step4_SelectImages,
			Step5_AssignCategory,
			Step6_Export
		}

		private bool _showHelpAtStart;
		private Visibility _backButtonVisibility;
		private Visibility _nextButtonVisibility;
		private Visibility _cancelButtonVisibility;

		public delegate void CloseTutorialEvent();

		/// <summary>
		/// Close calls this delegate directly, so a handler has to be assigned before the close
		/// button is used.
		/// </summary>
		public CloseTutorialEvent CloseTutorial;

		private string _tutorialStepTitle;
		/// <summary>
		/// This is never set in the constructor, so it starts at the enum default,
		/// Step1_CreateAlbum (value 0). That matches the TutorialStep1 page the constructor shows.
		/// </summary>
		private Step _currentStepType;
		private System.Windows.Controls.UserControl _currentStep;

		public bool ShowHelpAtStart
		{
			get => _showHelpAtStart;
			// Every assignment, including the one in the constructor, copies the value into
			// App.Settings and saves the settings at once.
			set
			{
				SetProperty(ref _showHelpAtStart, value);
				App.Settings.ShowHelpAtStart = value;
				_showHelpAtStart = value;
				App.Settings.Save();
			}
		}

		public Visibility BackButtonVisibility
		{
			get => _backButtonVisibility;
			set => SetProperty(ref _backButtonVisibility, value);
		}
		public Visibility NextButtonVisibility
		{
			get => _nextButtonVisibility;
			set => SetProperty(ref _nextButtonVisibility, value);
		}
		public Visibility CancelButtonVisibility
		{
			get => _cancelButtonVisibility;
			set => SetProperty(ref _cancelButtonVisibility, value);
		}

		public string TutorialStepTitle
		{
			get => _tutorialStepTitle;
			set => SetProperty(ref _tutorialStepTitle, value);
		}

		public System.Windows.Controls.UserControl CurrentStep
		{
			get => _currentStep;
			set => SetProperty(ref _currentStep, value);
		}

		public RelayCommand BackCommand { get; set; }

		public RelayCommand ContinueCommand { get; set; }

		public RelayCommand CloseCommand { get; set; }

		public TutorialPopup TutorialWindow { get; set; }

		public TutorialViewModel()
		{
			BackCommand = new RelayCommand(StepBack);
			ContinueCommand = new RelayCommand(StepNext);
			CloseCommand = new RelayCommand(Close);

			ShowHelpAtStart = App.Settings.ShowHelpAtStart;

			// These initial values match what ManageButtonVisibility would produce for the first
			// page.
			CurrentStep = new TutorialStep1();
			TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.NewAlbum");

			BackButtonVisibility = Visibility.Hidden;
			NextButtonVisibility = Visibility.Visible;
			CancelButtonVisibility = Visibility.Collapsed;

		}


		private void Close(object obj)
		{
			CloseTutorial();
		}

		/// <summary>
		/// Each forward move creates a fresh step control, so a page does not keep any state from
		/// an earlier visit. On Step6_Export no case matches: the page stays as it is and only the
		/// button visibility is recomputed.
		/// </summary>
		private void StepNext(object obj)
		{
			switch (_currentStepType)
			{
				case Step.Step1_CreateAlbum:
					CurrentStep = new TutorialStep2();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.Import");
					_currentStepType = Step.Step2_ImportImages;
					break;
				case Step.Step2_ImportImages:
					CurrentStep = new TutorialStep3();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.NewCategory");
					_currentStepType = Step.Step3_CreateCategory;
					break;
				case Step.Step3_CreateCategory:
					CurrentStep = new TutorialStep4();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.SelectImages");
					_currentStepType = Step.Step4_SelectImages;
					break;
				case Step.Step4_SelectImages:
					CurrentStep = new TutorialStep5();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.AssignCategory");
					_currentStepType = Step.Step5_AssignCategory;
					break;
				case Step.Step5_AssignCategory:
					CurrentStep = new TutorialStep6();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.Export");
					_currentStepType = Step.Step6_Export;
					break;
			}

			ManageButtonVisibility();
		}

		/// <summary>
		/// This mirrors StepNext one page backwards. On Step1_CreateAlbum no case matches, so the
		/// page is left unchanged.
		/// </summary>
		private void StepBack(object obj)
		{
			switch (_currentStepType)
			{
				case Step.Step2_ImportImages:
					CurrentStep = new TutorialStep1();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.NewAlbum");
					_currentStepType = Step.Step1_CreateAlbum;
					break;
				case Step.Step3_CreateCategory:
					CurrentStep = new TutorialStep2();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.Import");
					_currentStepType = Step.Step2_ImportImages;
					break;
				case Step.Step4_SelectImages:
					CurrentStep = new TutorialStep3();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.NewCategory");
					_currentStepType = Step.Step3_CreateCategory;
					break;
				case Step.Step5_AssignCategory:
					CurrentStep = new TutorialStep4();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.SelectImages");
					_currentStepType = Step.Step4_SelectImages;
					break;
				case Step.Step6_Export:
					CurrentStep = new TutorialStep5();
					TutorialStepTitle = AbstractApplication.Language.GetTranslation("PhotoSort.Popup.Tutorial.Title.AssignCategory");
					_currentStepType = Step.Step5_AssignCategory;
					break;
			}

			ManageButtonVisibility();
		}

		/// <summary>
		/// For example, moving from Step5 to Step6_Export collapses Next, shows Cancel and keeps
		/// Back visible. Returning to Step1 hides Back and restores Next.
		/// </summary>
		private void ManageButtonVisibility()
		{
			if (_currentStepType == Step.Step6_Export)
			{
				NextButtonVisibility = Visibility.Collapsed;
				CancelButtonVisibility = Visibility.Visible;
			}
			else
			{
				NextButtonVisibility = Visibility.Visible;
				CancelButtonVisibility = Visibility.Collapsed;
			}


			if (_currentStepType == Step.Step1_CreateAlbum)
			{
				// Hidden rather than Collapsed keeps the Back button's layout space, so the other
				// buttons are not shifted on the first page.
				BackButtonVisibility = Visibility.Hidden;
			}
			else
			{
				BackButtonVisibility = Visibility.Visible;
			}
		}
	}
}
