using System.Windows.Controls.Primitives;

namespace PhotoSort.View.Controls
{
    /// <summary>
    /// Toggle button that a click only checks: clicking the checked button (the active album's
    /// header) leaves it checked. The base sets the value as current value, so a binding on
    /// IsChecked stays.
    /// </summary>
    public class OneWayToggleButton : ToggleButton
    {
        protected override void OnToggle()
        {
            if (IsChecked != true)
                base.OnToggle();
        }
    }
}
