// Stand-in for Mediapipe.Net (native face mesh): the image frame a calculator is sent.
using System;
using Mediapipe.Net.Framework.Protobuf;

namespace Mediapipe.Net.Framework.Format
{
    public class ImageFrame
    {
        // The native frame copies height rows of widthStep bytes.
        public ImageFrame(ImageFormat.Types.Format format, int width, int height, int widthStep, byte[] pixelData)
        {
            if (pixelData.Length < height * widthStep) throw new ArgumentException("Pixel data shorter than height * widthStep.", nameof(pixelData));
        }
    }
}
