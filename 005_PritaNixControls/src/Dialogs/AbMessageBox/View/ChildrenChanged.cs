using System.Windows;

namespace PritaNix.Controls.Dialogs.AbMessageBox.View
{
    /// <summary>
    /// Reports a visual child added to or removed from an AbMessageBoxGrid; one of both is null.
    /// </summary>
    /// <param name="visualAdded">The visual added.</param>
    /// <param name="visualRemoved">The visual removed.</param>
    public delegate void ChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved);
}
