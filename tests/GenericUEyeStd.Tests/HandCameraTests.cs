/*
 * Tests the uEye hand cameras with no hardware attached. Opening with device id 1 throws the init
 * error and leaves the camera closed, and a plain CameraInfo is refused. Two static helpers, a
 * byte rotation and an INI reader, are checked on tiny inputs.
 */
using System;
using System.IO;
using JALDATIX.Device.Camera;
using JALDATIX.Device.Camera.UEye;
using Xunit;

namespace GenericUEyeStd.Tests
{
    public class HandCameraTests
    {
        [Fact]
        public void Open_ThrowsTheInitErrorAndLeavesTheCameraClosedWithoutADevice()
        {
            var camera = new VisioScope();
            var info = new CameraInfoUEye(new uEye.Types.CameraInformation { DeviceID = 1 }) { CameraType = CKCameraType.VisioScope };

            // With no device present the init fails, and the thrown message must match the
            // resource string exactly.
            var error = Assert.Throws<Exception>(() => camera.Open(info));

            Assert.Equal(CameraResources.Exception_InitOfUEyeCameraFailed, error.Message);
            Assert.False(camera.IsOpened);
            // Reading calibration from a camera that never opened returns false and a null result.
            Assert.False(camera.TryReadCameraCalibrationData(out var calibration));
            Assert.Null(calibration);
        }

        [Fact]
        public void Open_RefusesACameraInfoThatIsNotAUEyeOne()
        {
            var error = Assert.Throws<Exception>(() => new Visiopor().Open(new CameraInfo { CameraType = CKCameraType.Visiopor }));

            Assert.Equal(CameraResources.Exception_TheSpecifiedDeviceInfoIsntOfTheTypeOfCameraInfoUEye, error.Message);
        }

        /// <summary>
        /// Rotating by 270 degrees sends source pixel (x, y) to output row width-1-x, column y. So
        /// 3 at (2,0) lands at index 0, 6 at (2,1) at index 1, and 4 at (0,1) at index 5.
        /// </summary>
        [Fact]
        public void Rotate270_TurnsTheImageAQuarterCounterclockwise()
        {
            // 3x2 image, one byte per pixel: rows "1 2 3" and "4 5 6".
            byte[] rotated = NativeUEye.Rotate270(new byte[] { 1, 2, 3, 4, 5, 6 }, 3, 2, 1);

            // 2x3 result: the last column comes first.
            Assert.Equal(new byte[] { 3, 6, 2, 5, 1, 4 }, rotated);
        }

        [Fact]
        public void LoadIni_ReadsSectionsAndKeysIgnoringCaseAndComments()
        {
            string path = Path.GetTempFileName();
            try
            {
                // "orphan=1" comes before any section and is dropped, the ';' line and "no value"
                // are skipped, and "Expr=a=b" splits at its first '='. That leaves one section
                // with two keys.
                File.WriteAllLines(path, new[] { "orphan=1", "[Misc]", "; comment", "Pixel clock = 20", "Expr=a=b", "no value" });

                var ini = NativeUEye.LoadIni(path);

                Assert.Single(ini);
                // Section and key lookups ignore case, and spaces around the key are trimmed.
                Assert.Equal("20", ini["misc"]["PIXEL CLOCK"]);
                Assert.Equal("a=b", ini["Misc"]["Expr"]);
                Assert.Equal(2, ini["Misc"].Count);
            }
            finally
            {
                // The finally block removes the temp file even when an assertion fails.
                File.Delete(path);
            }
        }
    }
}
