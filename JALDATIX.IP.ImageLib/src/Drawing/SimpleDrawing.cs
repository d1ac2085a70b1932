using System;
using System.Collections.Generic;
using System.Drawing;

namespace JALDATIX.IP.ImageLib.Drawing
{
	/// <summary>
	/// Colours single pixels in locked bitmap memory: B, G, R for colour formats, the grey value of
	/// the colour for 8-bit images. Points must lie inside the image.
	/// </summary>
	internal unsafe class SimpleDrawing
	{
		readonly byte* ptr;
		readonly int stride, step;

		internal SimpleDrawing(byte* ptr, int stride, int step)
		{
			this.ptr = ptr;
			this.stride = stride;
			this.step = step;
		}

		internal void DrawPointListInColor(List<Point> points, Color color)
		{
			foreach (Point p in points)
			{
				byte* px = ptr + p.Y * stride + p.X * step;
				if (step == 1)
					*px = (byte)Math.Round(Imaging.ColorToDoubleGray(color.R, color.G, color.B));
				else
				{
					px[0] = color.B;
					px[1] = color.G;
					px[2] = color.R;
				}
			}
		}
	}
}
