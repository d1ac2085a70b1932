/*
 * Holds one image as a raw pixel buffer with its size, bit depth and type. DeepCopy gives a
 * snapshot with its own pixel array, so later writes to the source buffer don't reach it.
 */
using System.Linq;

namespace JALDATIX.Device.Camera
{
    /// <summary>
    /// Strukturklasse zur Datenübertragung eines Individuellen Laufes
    /// </summary>
    public class Frame
    {
        public byte[] PixelData { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int BitDepth { get; set; }
        public FrameType FrameType { get; set; }

        /// <summary>
        /// Integer division: 16 bits gives 2, 12 gives 1 and any depth below 8 gives 0.
        /// </summary>
        public int BytesPerPixel { get { return BitDepth / 8; } }


        /// <summary>
        /// The array is stored as passed, so caller and frame share it.
        /// </summary>
        public Frame(byte[] pixelData, int width, int height, int bitDepth, FrameType frameType = FrameType.Raw)
        {
            this.FrameType = frameType;

            this.PixelData = pixelData;
            this.Width = width;
            this.Height = height;
            this.BitDepth = bitDepth;
        }

        // Memento-Pattern
        public Frame DeepCopy()
        {
            return new Frame(PixelData.ToArray(), Width, Height, BitDepth, FrameType);
        }
    }
}
