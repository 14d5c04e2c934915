/*
 * Carries a title and message text together as one object.
 */
namespace PhotoSort.Model
{
    public class PhotoSortMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
