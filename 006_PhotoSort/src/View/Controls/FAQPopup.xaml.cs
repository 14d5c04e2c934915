/*
 * Code-behind for the FAQ popup; it only loads its XAML-defined content and adds no logic.
 */
using System.Windows;
using MinoDor;
using PritaNix.Controls.Dialogs.AbMessageBox.Interfaces;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    public partial class FAQPopup : UC.UserControl
    {
        //###############
        //# Constructor #
        //###############
        #region Constructor

        public FAQPopup()
        {
            InitializeComponent();
        }

        #endregion
    }
}
