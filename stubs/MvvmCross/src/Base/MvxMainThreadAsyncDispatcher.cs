// Stand-in for MvvmCross (core): a main-thread dispatcher over a SynchronizationContext.
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Logging;

namespace MvvmCross.Base
{
    /// <summary>
    /// The main thread is the one that created the dispatcher, and work is posted to the
    /// SynchronizationContext given (by default the creating thread's, e.g. WPF's dispatcher
    /// context). Without a context (a console program) there is no UI thread to go to: every
    /// thread counts as the main thread and work runs inline.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        private readonly SynchronizationContext _context;
        private readonly int _mainThreadId;

        public MvxMainThreadAsyncDispatcher() : this(SynchronizationContext.Current) { }

        public MvxMainThreadAsyncDispatcher(SynchronizationContext context)
        {
            _context = context;
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public bool IsOnMainThread => _context == null || Thread.CurrentThread.ManagedThreadId == _mainThreadId;

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            return ExecuteOnMainThreadAsync(() => { action(); return Task.CompletedTask; }, maskExceptions);
        }

        public Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            if (IsOnMainThread) return Run(action, maskExceptions);

            var completion = new TaskCompletionSource<object>();
            _context.Post(async _ =>
            {
                try
                {
                    await Run(action, maskExceptions);
                    completion.TrySetResult(null);
                }
                catch (Exception e)
                {
                    completion.TrySetException(e);
                }
            }, null);
            return completion.Task;
        }

        private static async Task Run(Func<Task> action, bool maskExceptions)
        {
            try
            {
                await action();
            }
            catch (Exception e) when (maskExceptions)
            {
                MvxLogHost.Default.LogError(e, "Exception masked while running on the main thread");
            }
        }
    }
}
