using System.Windows.Controls;

namespace PhotoSort.View.Controls.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialStep1.xaml: one page of the tutorial.
    /// </summary>
    public partial class TutorialStep1 : UserControl
    {
        public TutorialStep1()
        {
            InitializeComponent();
        }
    }
}
