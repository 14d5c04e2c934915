namespace PhotoSort.ViewModel.ViewModels
{
    /// <summary>
    /// Defines the different modes for sorting
    /// </summary>
    public enum SortMode
    {
        /// <summary>
        /// Layouts the sort view can show; EMPTY is its own mode.
        /// </summary>
        GRID,
        EXPANDED,
        EMPTY
    }
}
