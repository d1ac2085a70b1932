using System;
using System.Threading;

namespace JALDATIX.Standard.Classes
{
  /// <summary>
  /// Runs an action once calls have paused for the interval; each call restarts the wait and
  /// replaces the pending action. The action runs on a thread-pool thread.
  /// </summary>
  public class DebounceDispatcher
  {
    private readonly int _interval;
    private readonly object _lock = new object();
    private Timer _timer;

    /// <param name="interval">The pause in milliseconds.</param>
    public DebounceDispatcher(int interval)
    {
      _interval = interval;
    }

    public void Debounce(Action action)
    {
      lock (_lock)
      {
        _timer?.Dispose();
        _timer = new Timer(_ => action(), null, _interval, Timeout.Infinite);
      }
    }
  }
}
