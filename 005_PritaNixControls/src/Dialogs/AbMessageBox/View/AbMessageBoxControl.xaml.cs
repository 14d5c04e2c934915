/*
 * Markup-backed control that AbMessageBox adds to a panel's grid with a view model as DataContext,
 * and removes again once a button result arrives.
 */
using PritaNix.Controls.Dialogs.AbMessageBox.Commands;
using PritaNix.Controls.Dialogs.AbMessageBox.Enums;
using PritaNix.Controls.Dialogs.AbMessageBox.ViewModel;

namespace PritaNix.Controls.Dialogs.AbMessageBox.View
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class AbMessageBoxControl : UserControl
    {
        #region Constructor

        public AbMessageBoxControl()
        {
            this.InitializeComponent();
        }

        #endregion // Constructor
    }
}
