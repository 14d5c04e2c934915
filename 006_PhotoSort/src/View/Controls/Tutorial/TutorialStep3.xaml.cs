using System.Windows.Controls;

namespace PhotoSort.View.Controls.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialStep3.xaml: one page of the tutorial.
    /// </summary>
    public partial class TutorialStep3 : UserControl
    {
        public TutorialStep3()
        {
            InitializeComponent();
        }
    }
}
