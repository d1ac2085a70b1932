/*
 * Filter contracts for one or two inputs, each offering a whole-image overload and a
 * rectangle-and-core-count overload.
 */
using System.Drawing;

namespace JALDATIX.IP.ImageLib
{
	public interface IFilterSingleSource
	{
		Bitmap Apply(Bitmap bitmap);
		Bitmap Apply(Bitmap bitmap, Rectangle r, int coreCnt);
	}

	public interface IFilterTwoSource
	{
		Bitmap Apply(Bitmap bitmapOne, Bitmap bitmapTwo);
		Bitmap Apply(Bitmap bitmapOne, Bitmap bitmapTwo, Rectangle r, int coreCnt);
	}
}
