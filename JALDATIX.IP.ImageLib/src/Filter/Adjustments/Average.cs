namespace JALDATIX.IP.ImageLib.Filter.Adjustments
{
	/// <summary>
	/// Sets every pixel to the mean of the (2 * radius + 1)² square around it, each channel
	/// alone, into a new bitmap. Borders repeat the edge pixel.
	/// </summary>
	public class Average : Smoothing.Gaussian
	{
		public Average(int radius) : base(radius)
		{
		}

		protected override double[] Kernel => null;
	}
}
