using System.Windows.Controls;

namespace PhotoSort.View.Controls.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialStep4.xaml: one page of the tutorial.
    /// </summary>
    public partial class TutorialStep4 : UserControl
    {
        public TutorialStep4()
        {
            InitializeComponent();
        }
    }
}
