/*
 * Code-behind for the favorite menu button; construction only loads the XAML part and adds no
 * behavior.
 */
using PhotoSort.ViewModel.ViewModels;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    public partial class FavoriteMenuButton : UC.UserControl
    {

        //###############
        //# Constructor #
        //###############
        #region Constructor

        public FavoriteMenuButton()
        {
            InitializeComponent();
        }

        #endregion
    }
}
