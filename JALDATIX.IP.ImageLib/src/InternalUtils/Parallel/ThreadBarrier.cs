namespace JALDATIX.IP.ImageLib.InternalUtils.Parallel
{
	/// <summary>
	/// Lets the workers of one filter run wait for each other (SignalAndWait) between passes; sized
	/// to the number of workers.
	/// </summary>
	public class ThreadBarrier : System.Threading.Barrier
	{
		public ThreadBarrier(int participantCount) : base(participantCount)
		{
		}
	}
}
