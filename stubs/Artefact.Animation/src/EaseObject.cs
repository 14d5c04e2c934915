// Stand-in for the Artefact.Animation library (not served by any registry): one running ease.
namespace Artefact.Animation
{
    public delegate void EaseObjectHandler(EaseObject easeObject, double percent);

    /// <summary>
    /// Handle of one ease started by ArtefactAnimator; raises Complete when it has reached its end.
    /// </summary>
    public class EaseObject
    {
        /// <summary>
        /// Free slot for the caller, for example the element the completion handler works on.
        /// </summary>
        public object Data { get; set; }

        public event EaseObjectHandler Complete;

        internal void RaiseComplete()
        {
            Complete?.Invoke(this, 1.0);
        }
    }
}
