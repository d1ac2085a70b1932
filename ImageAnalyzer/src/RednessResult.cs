/*
 * Holds a brown image and a redness image as two settable bitmaps.
 */
using System.Drawing;
using Common;

namespace ImageAnalyzer
{
    public class RednessResult
    {
        public Bitmap ColorBrownImage { set; get; }
        public Bitmap ColorRednessImage { set; get; }
    }
}
