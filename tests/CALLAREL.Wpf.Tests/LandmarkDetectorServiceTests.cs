/*
 * Runs the landmark detector on a drawn image that has no detectable face. Each CalculateImage
 * call must end in an ImageCalculateTimeout event, counted by a semaphore, and never in
 * ImageCalculated. The second call checks that the service still accepts work after a timeout.
 */
using System;
using System.Drawing;
using System.Threading;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Wpf.Services;
using Xunit;

namespace CALLAREL.Wpf.Tests
{
    public class LandmarkDetectorServiceTests
    {
        [Fact]
        public void CalculateImage_NoFaceFound_RaisesTimeoutAndTakesTheNextImage()
        {
            using var service = new LandmarkDetectorService();
            // Starts at zero, so each Wait blocks until a timeout event releases it. The 10-second
            // limit keeps a silent service from hanging the test.
            using var timeouts = new SemaphoreSlim(0);
            bool calculated = false;
            service.ImageCalculated += (s, e) => calculated = true;
            service.ImageCalculateTimeout += (s, e) => timeouts.Release();
            // A small plain tan ellipse has no facial features for the mesh to find.
            using var image = new Bitmap(64, 48);
            using (var g = Graphics.FromImage(image))
                g.FillEllipse(Brushes.Tan, 16, 8, 32, 36);

            // The face mesh finds no face, so the service's one-second timeout reports it.
            service.CalculateImage(image, VisiofaceAngle.Front);
            Assert.True(timeouts.Wait(TimeSpan.FromSeconds(10)));

            // The timeout rebuilt the calculator, which takes the next image.
            service.CalculateImage(image, VisiofaceAngle.Left45);
            Assert.True(timeouts.Wait(TimeSpan.FromSeconds(10)));
            Assert.False(calculated);
        }
    }
}
