/*
 * Supplies a total item count and pages of items starting at a given index.
 */
using System.Collections.ObjectModel;

namespace PhotoSort.Model.Interface
{
    public interface IItemsProvider<T>
    {
        int FetchCount();
        ObservableCollection<T> FetchRange(int startIndex, int count);
    }
}
