/*
 * An Expander subclass whose default style key is its own type, so a theme style written for
 * MenuBarExpander replaces Expander's style.
 */
using System.Windows;
using UC = System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    public class MenuBarExpander : UC.Expander
    {

        static MenuBarExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MenuBarExpander), new FrameworkPropertyMetadata(typeof(MenuBarExpander)));
        }
    }
}
