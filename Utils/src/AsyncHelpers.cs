using System;
using System.Threading;
using System.Threading.Tasks;

namespace Utils
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Starts the task on the caller's thread and blocks it until the result is there. The
        /// caller's synchronization context is lifted meanwhile, so continuations that would post
        /// back to the blocked thread run on the pool instead of deadlocking.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> func)
        {
            SynchronizationContext previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);

            try
            {
                return func().GetAwaiter().GetResult();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }
        }
    }
}
