using System;
using System.Collections.Generic;

namespace PhotoSort.Model.Mediator
{
    /// <summary>
    /// Hands notifications from the view models to the views that registered for a token, for
    /// example the loading animations of the main window during an import or export.
    /// </summary>
    public class Mediator : IMediator
    {
        private readonly Dictionary<MediatorToken, List<Action<Object, Object>>> callbacks = new Dictionary<MediatorToken, List<Action<Object, Object>>>();

        public static Mediator Instance { get; } = new Mediator();

        public void Register(MediatorToken token, Action<Object, Object> callback)
        {
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(token, out var list))
                {
                    list = new List<Action<Object, Object>>();
                    callbacks.Add(token, list);
                }
                list.Add(callback);
            }
        }

        public void Unregister(MediatorToken token, Action<Object, Object> callback)
        {
            lock (callbacks)
            {
                if (callbacks.TryGetValue(token, out var list))
                    list.Remove(callback);
            }
        }

        public void NotifyColleagues(MediatorToken token)
        {
            NotifyColleagues(token, null, null);
        }

        public void NotifyColleagues(MediatorToken token, Object arg)
        {
            NotifyColleagues(token, arg, null);
        }

        /// <summary>
        /// Calls the callbacks on the calling thread; a copy of the list is called, so a callback
        /// may unregister itself.
        /// </summary>
        public void NotifyColleagues(MediatorToken token, Object arg, Object arg2)
        {
            List<Action<Object, Object>> list;
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(token, out var registered))
                    return;
                list = new List<Action<Object, Object>>(registered);
            }
            foreach (var callback in list)
                callback(arg, arg2);
        }
    }
}
