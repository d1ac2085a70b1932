// Stand-in for Mediapipe.Net (native face mesh): the landmark types of a face mesh result.
using System.Collections.Generic;

namespace Mediapipe.Net.Framework.Protobuf
{
    public class NormalizedLandmarkList
    {
        public List<NormalizedLandmark> Landmark { get; } = new List<NormalizedLandmark>();
    }

    // X and Y are 0..1 of the image width and height.
    public class NormalizedLandmark
    {
        public float X { get; }
        public float Y { get; }
    }

    public static class ImageFormat
    {
        public static class Types
        {
            public enum Format { Srgb = 1 }
        }
    }
}
