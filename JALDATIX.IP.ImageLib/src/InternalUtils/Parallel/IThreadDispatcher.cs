/*
 * Contract for running an index-taking action given a core count.
 */
using System;

namespace JALDATIX.IP.ImageLib.InternalUtils.Parallel
{
	interface IThreadDispatcher
	{
		void Do(int coreCnt, Action<int> indexedAction);
	}
}
