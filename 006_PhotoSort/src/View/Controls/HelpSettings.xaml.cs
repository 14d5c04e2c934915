/*
 * Code-behind for the help settings view, which only loads its XAML part when constructed.
 */
using System.Windows;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    public partial class HelpSettings : UC.UserControl
    {     
        //###############
        //# Constructor #
        //###############
        #region Constructor

        public HelpSettings()
        {
            InitializeComponent();
        }

        #endregion
    }
}
