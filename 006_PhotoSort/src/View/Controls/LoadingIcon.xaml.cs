/*
 * Code-behind for the loading animation control; its constructor only loads the XAML part.
 */
using System.Windows;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    public partial class LoadingAnimation : UC.UserControl
    {
        //###############
        //# Constructor #
        //###############
        #region Constructor

        public LoadingAnimation()
        {
            InitializeComponent();
        }

        #endregion
    }
}
