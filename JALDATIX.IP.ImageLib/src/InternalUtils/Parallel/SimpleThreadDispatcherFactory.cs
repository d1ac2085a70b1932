using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace JALDATIX.IP.ImageLib.InternalUtils.Parallel
{
	internal static class SimpleThreadDispatcherFactory
	{
		internal static IThreadDispatcher Create() => new SimpleThreadDispatcher();

		/// <summary>
		/// Runs every index on its own thread at the same time, so workers may meet at a
		/// ThreadBarrier, and returns when all have finished. The first exception is thrown again.
		/// </summary>
		class SimpleThreadDispatcher : IThreadDispatcher
		{
			public void Do(int coreCnt, Action<int> indexedAction)
			{
				Exception error = null;
				Thread[] threads = new Thread[coreCnt];
				for (int i = 0; i < coreCnt; i++)
				{
					int index = i;
					threads[i] = new Thread(() =>
					{
						try { indexedAction(index); }
						catch (Exception e) { Interlocked.CompareExchange(ref error, e, null); }
					});
					threads[i].Start();
				}
				foreach (Thread thread in threads)
					thread.Join();
				if (error != null)
					ExceptionDispatchInfo.Capture(error).Throw();
			}
		}
	}
}
