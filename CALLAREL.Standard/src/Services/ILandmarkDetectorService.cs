/*
 * Finds landmarks in an image taken at a given Visioface angle. CalculateImage returns nothing, so
 * results arrive through ImageCalculated and time-outs through ImageCalculateTimeout.
 */
namespace CALLAREL.Standard.Services
{
    using System;
    using System.Drawing;

    using CALLAREL.DataModel.Definitions.Enums;

    public interface ILandmarkDetectorService : IDisposable
    {
        event EventHandler<LandmarkDetectorEventArgs> ImageCalculated;

        event EventHandler ImageCalculateTimeout;

        void CalculateImage(Bitmap image, VisiofaceAngle captureAngle);
    }
}
