using System.Windows.Controls;

namespace PhotoSort.View.Controls.Tutorial
{
    /// <summary>
    /// Interaction logic for TutorialStep2.xaml: one page of the tutorial.
    /// </summary>
    public partial class TutorialStep2 : UserControl
    {
        public TutorialStep2()
        {
            InitializeComponent();
        }
    }
}
