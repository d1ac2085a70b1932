using System;
using System.Collections.Generic;
using GenericVisioFace;
using Xunit;

namespace GenericVisioFace.Tests
{
    public class VisioFaceConnectTests
    {
        [Fact]
        public void Connect_WithNothingAttached_FindsNoCameraAndNoLightBox()
        {
            // As DeviceManager.ConnectVisioface: no camera found, so the SDK is closed again.
            var sdk = new SdkInit();
            Assert.Empty(sdk.Init());
            sdk.Close();

            // The light box search of VFlit; its WMI fallback is not implemented under Mono.
            var ports = new List<string>();
            PortScanner.getPortsViaFTDI_SDK(ports, "VS");
            Assert.Empty(ports);
        }

        [Fact]
        public void Open_RefusedSession_LeavesCameraClosed()
        {
            var camera = new VisioFace(IntPtr.Zero);
            bool cameraError = false;
            camera.CameraErrorEvent += (s, e) => cameraError = true;

            camera.Open();
            camera.SetBothLights(false);
            camera.Shot();
            camera.Close();

            Assert.False(cameraError);
        }

        [Fact]
        public void CamSetting_DefaultTheCameraRefuses_LeavesNoCurrentValue()
        {
            var whiteBalance = new WhiteBalance(IntPtr.Zero);

            Assert.Empty(whiteBalance.getBindingList());
            Assert.Null(whiteBalance.Current);
        }
    }
}
