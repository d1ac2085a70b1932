// Stand-in for MvvmCross (core): IMvxMainThreadAsyncDispatcher, running work on the UI (main) thread.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        bool IsOnMainThread { get; }

        /// <summary>
        /// Runs the action on the main thread (inline when already there). With maskExceptions an
        /// exception is logged and swallowed; without it the returned task faults.
        /// </summary>
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }
}
