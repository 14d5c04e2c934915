using System.Windows.Controls;

namespace PhotoSort.View.Controls.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialStep6.xaml: one page of the tutorial.
    /// </summary>
    public partial class TutorialStep6 : UserControl
    {
        public TutorialStep6()
        {
            InitializeComponent();
        }
    }
}
