using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PritaNix.Controls.Dialogs.AbMessageBox.View;

namespace PritaNix.Controls.Dialogs.AbMessageBox.Helper
{
    /// <summary>
    /// Finds, adds and picks the AbMessageBoxPanels that in-window message boxes are shown in.
    /// </summary>
    public static class AbMessageBoxPanelHelper
    {
        /// <summary>
        /// Collects every AbMessageBoxPanel below the parent in the visual tree. Each panel gets its
        /// depth in the tree as Level, counted from the given level of the parent.
        /// </summary>
        /// <param name="parent">The element to search below.</param>
        /// <param name="panels">The list the found panels are added to.</param>
        /// <param name="level">The level of the parent.</param>
        public static void FindAbMessageBoxPanels(DependencyObject parent, ref List<AbMessageBoxPanel> panels, int level)
        {
            if (parent == null) return;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is AbMessageBoxPanel panel)
                {
                    panel.Level = level;
                    panels.Add(panel);
                }

                FindAbMessageBoxPanels(child, ref panels, level + 1);
            }
        }

        /// <summary>
        /// Adds a panel over the whole content of the main window. The content is moved into a new
        /// grid together with the panel, which lies on top of it.
        /// </summary>
        /// <returns>The added panel.</returns>
        public static AbMessageBoxPanel AddMessageBoxPanelToVisualTree()
        {
            var window = Application.Current.MainWindow;
            var panel = new AbMessageBoxPanel();

            var content = window.Content;
            var grid = new Grid();
            // The content leaves the window before it can be placed in the grid.
            window.Content = grid;
            grid.Children.Add(new ContentPresenter { Content = content });
            grid.Children.Add(panel);

            return panel;
        }

        /// <summary>
        /// Gets the panel with the lowest level, which is the one nearest the window.
        /// </summary>
        /// <param name="panels">The panels to choose from.</param>
        /// <returns>The highest panel, or null for an empty list.</returns>
        public static AbMessageBoxPanel GetHighestPanel(List<AbMessageBoxPanel> panels)
        {
            return panels.OrderBy(p => p.Level).FirstOrDefault();
        }
    }
}
