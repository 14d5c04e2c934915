using AlbeLix.ViewModels;

namespace PhotoSort.ViewModel.ObservableComponent
{
    /// <summary>
    /// Base of the models the views bind to (Album, Category, ImageObject): they report their
    /// changes through PropertyChanged the same way the view models do.
    /// </summary>
    public abstract class ObservableObject : BaseViewModel
    {
    }
}
