/*
 * Returns the inner exceptions with nested AggregateExceptions flattened into one level, or null
 * for null input.
 */
using System;
using System.Collections.Generic;

namespace AlbeLix.Helper
{
    public class AggregateExceptionHelper
    {
        public static IReadOnlyCollection<Exception> GetInnerExceptions(AggregateException exception)
        {
            return exception?.Flatten().InnerExceptions;
        }
    }
}
