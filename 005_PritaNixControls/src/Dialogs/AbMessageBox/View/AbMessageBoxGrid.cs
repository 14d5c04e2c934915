/*
 * Grid that raises ChildrenChanged after each visual child is added or removed, so
 * AbMessageBoxPanel can update HasChildren.
 */
using System.Windows;
using System.Windows.Controls;

namespace PritaNix.Controls.Dialogs.AbMessageBox.View
{
    public class AbMessageBoxGrid : Grid
    {
        #region Events

        /// <summary>
        /// Occurs when [children changed].
        /// </summary>
        public event ChildrenChanged ChildrenChanged;

        #endregion // Events

        #region Functions

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // Invoked after the base handling; if nothing is subscribed, the null-conditional
            // skips the call.
            this.ChildrenChanged?.Invoke(visualAdded, visualRemoved);
        }

        #endregion // Functions
    }
}
