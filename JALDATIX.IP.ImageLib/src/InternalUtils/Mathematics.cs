using System;
using System.Drawing;

namespace JALDATIX.IP.ImageLib.InternalUtils
{
	/// <summary>
	/// Plane geometry and moment terms used by the blob features.
	/// </summary>
	internal static class Mathematics
	{
		internal static double Distance_PointToPoint(double x1, double y1, double x2, double y2) => Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));

		/// <summary>
		/// Crossing of the line through (x1, y1) with direction (dx1, dy1) and the line through
		/// (x2, y2) with direction (dx2, dy2). Parallel lines divide by zero.
		/// </summary>
		internal static PointF IntersectionPoint_TwoLines(double x1, double y1, double dx1, double dy1, double x2, double y2, double dx2, double dy2)
		{
			double t = (dx2 * (y2 - y1) - dy2 * (x2 - x1)) / (dx2 * dy1 - dx1 * dy2);
			return new PointF((float)(x1 + t * dx1), (float)(y1 + t * dy1));
		}

		internal static double RadToDeg(double rad) => rad * 180.0 / Math.PI;

		/// <summary>
		/// Distance of (x, y) from the line A*x + B*y + C = 0, positive on the side the normal (A, B)
		/// points to.
		/// </summary>
		internal static double SignedDistance_LineToPoint(double A, double B, double C, double x, double y) => (A * x + B * y + C) / Math.Sqrt(A * A + B * B);

		/// <summary>
		/// One pixel's share of the central moment of order (p, q): (x - midX)^p * (y - midY)^q.
		/// </summary>
		internal static long Term_CentralMoment(int p, int q, int x, int y, int midX, int midY)
		{
			long result = 1;
			for (int i = 0; i < p; i++)
				result *= x - midX;
			for (int i = 0; i < q; i++)
				result *= y - midY;
			return result;
		}
	}
}
