/*
 * Runs an IRunnable repeatedly on a one-shot thread-pool timer until it is stopped or the runnable
 * throws. Start fires the first tick at once. Each tick calls Do under a lock and then re-arms the
 * timer, either after the fixed interval or after what is left of it, so that ticks stay on a grid
 * anchored at the start time. Any exception cancels the loop and goes to the broadcast's
 * critical-error handler.
 */
using System;
using System.Threading;

namespace Hardware
{
    internal class PollingLoop
    {
        int _interval;
        bool _constTimeInterval;
        Timer _timer;

        IRunnable _method;
        JALDATIX.Broadcast _broadCast;
        bool _canceled;

        bool _isStarted;

        DateTime _startTime;
        int _nextCounter;

        object _lockObj = new object();

        public bool IsRunning => !_canceled;

        internal PollingLoop(IRunnable method, int interval, bool constTimeInterval, JALDATIX.Broadcast broadCast)
        {
            _method = method;
            _broadCast = broadCast;

            _interval = interval;
            _constTimeInterval = constTimeInterval;

            _timer = new Timer(TimerTick, 0, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        internal void Start()
        {
            // A loop can be started once; after Stop it cannot be started again.
            if (_isStarted || _canceled)
            {
                throw new Exception("device was in invalid state");
            }


            _isStarted = true;
            _startTime = DateTime.Now;
            _timer.Change(0, Timeout.Infinite);
        }

        internal void Stop()
        {
            if (!_isStarted)
                return;



            // Taking the lock makes Stop wait for a running tick to finish; the next tick then
            // sees the flag and returns without re-arming the timer.
            lock (_lockObj)
            {
                _canceled = true;
            }

        }


        void TimerTick(object obj)
        {
            try
            {
                lock (_lockObj)
                {
                    if (_canceled == true)
                        return;

                    _method.Do();

                    // With an interval of 100, the tick with counter 2 is due at 200 ms. If Do
                    // finishes at 215 ms, span is 15 and the next delay is 85, so the following
                    // tick lands at 300. A delay longer than a whole interval is clamped to 0.
                    DateTime next = _startTime.AddMilliseconds(_nextCounter * _interval);
                    TimeSpan span = DateTime.Now - next;
                    _nextCounter++;

                    int newInterval = _constTimeInterval ? (int)Math.Max(0, _interval - span.TotalMilliseconds) : _interval;

                    _timer.Change(newInterval, Timeout.Infinite);
                }
            }
            catch (JALDATIX.DevicePollingStoppedException ex)
            {
                _canceled = true;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _broadCast.OnCriticalError(ex);
            }
            catch (Exception ex)
            {
                _canceled = true;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _broadCast.OnCriticalError(ex);
            }
        }
    }
}
