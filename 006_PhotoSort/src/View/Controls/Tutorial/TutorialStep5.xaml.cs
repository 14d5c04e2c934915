using System.Windows.Controls;

namespace PhotoSort.View.Controls.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialStep5.xaml: one page of the tutorial.
    /// </summary>
    public partial class TutorialStep5 : UserControl
    {
        public TutorialStep5()
        {
            InitializeComponent();
        }
    }
}
