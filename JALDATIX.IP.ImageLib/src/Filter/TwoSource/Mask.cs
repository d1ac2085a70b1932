using JALDATIX.IP.ImageLib.Base;
using JALDATIX.IP.ImageLib.Enums;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Filter.TwoSource
{
	/// <summary>
	/// Apply(mask, image) gives a new bitmap in the mask's format that keeps the image where the
	/// mask pixel is not black and is white elsewhere, so masked-out pixels read as background
	/// for the dark blobs of a binarised image. A grey image is spread over the colour channels, a
	/// colour image into an 8-bit mask is turned to grey; alpha is the image's or 255.
	/// </summary>
	public class Mask : PixelFilterTwoSource
	{
		protected override FilterWorkPlace FilterPlace => FilterWorkPlace.CreateNewBitmap;

		protected override IDictionary<PixelFormat, PixelFormat> PixelFormats { get; } = new Dictionary<PixelFormat, PixelFormat>
		{
			{ PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
			{ PixelFormat.Format24bppRgb, PixelFormat.Format24bppRgb },
			{ PixelFormat.Format32bppRgb, PixelFormat.Format32bppRgb },
			{ PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb },
		};

		protected override unsafe void Worker(IntPtr inPtrOne, IntPtr inPtrTwo, IntPtr outPtr, PixelFormat inPixelFormat, PixelFormat inPixelFormatTwo, PixelFormat outPixelFormat, int width, int height, int inStrideOne, int inStepOne, int inStrideTwo, int inStepTwo, int outStride, int outStep, int coreCnt, int index)
		{
			for (int y = height * index / coreCnt; y < height * (index + 1) / coreCnt; y++)
				for (int x = 0; x < width; x++)
				{
					byte* mask = (byte*)inPtrOne + y * inStrideOne + x * inStepOne;
					byte* image = (byte*)inPtrTwo + y * inStrideTwo + x * inStepTwo;
					byte* o = (byte*)outPtr + y * outStride + x * outStep;
					bool keep = mask[0] != 0 || (inStepOne > 1 && (mask[1] != 0 || mask[2] != 0));
					for (int c = 0; c < outStep; c++)
					{
						if (!keep)
							o[c] = 255;
						else if (c == 3)
							o[c] = inStepTwo == 4 ? image[3] : (byte)255;
						else if (inStepTwo == 1)
							o[c] = image[0];
						else if (outStep == 1)
							o[c] = (byte)Math.Round(Imaging.ColorToDoubleGray(image[2], image[1], image[0]));
						else
							o[c] = image[c];
					}
				}
		}
	}
}
