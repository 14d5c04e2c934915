using System.Windows.Controls;

namespace PhotoSort.View.Controls
{
    /// <summary>
    /// Button of a category in the menu bar (its DataContext is the Category); a type of its own
    /// so the menu bar tells it from other buttons when a drag or a click starts on it.
    /// </summary>
    public class AlbumCategoryButton : Button
    {
    }
}
