/*
 * Routes notifications by token: callbacks are registered per token, and the NotifyColleagues
 * overloads differ in how many arguments they pass to the two-object callbacks.
 */
using System;

namespace PhotoSort.Model.Mediator
{
    interface IMediator
    {
        void Register(MediatorToken token, Action<Object, Object> callback);
        void Unregister(MediatorToken token, Action<Object, Object> callback);
        void NotifyColleagues(MediatorToken token);
        void NotifyColleagues(MediatorToken token, Object arg);
        void NotifyColleagues(MediatorToken token, Object arg, Object arg2);
    }
}
