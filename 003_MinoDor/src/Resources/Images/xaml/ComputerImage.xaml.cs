using System.Windows.Controls;

namespace MinoDor.Resources.Images.xaml
{
    /// <summary>
    /// Interaktionslogik für ComputerImage.xaml
    /// </summary>
    public partial class ComputerImage : UserControl
    {
        public ComputerImage()
        {
            InitializeComponent();
        }
    }
}
