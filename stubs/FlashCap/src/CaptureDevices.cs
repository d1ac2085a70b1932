// Stand-in for FlashCap (webcam capture): the device enumeration of a machine with no capture device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FlashCap
{
    public enum DeviceTypes { DirectShow }

    public enum PixelFormats { Unknown }

    public delegate void PixelBufferArrivedDelegate(PixelBufferScope bufferScope);

    public class CaptureDevices
    {
        /// <summary> No capture device is attached, so there is nothing to describe. </summary>
        public IEnumerable<CaptureDeviceDescriptor> EnumerateDescriptors() => Enumerable.Empty<CaptureDeviceDescriptor>();
    }

    public class VideoCharacteristics
    {
        public PixelFormats PixelFormat { get; }
    }

    public class CaptureDeviceDescriptor
    {
        public DeviceTypes DeviceType { get; }

        public VideoCharacteristics[] Characteristics { get; } = new VideoCharacteristics[0];

        /// <summary> Opening needs a device, which this machine does not have. </summary>
        public Task<CaptureDevice> OpenAsync(VideoCharacteristics characteristics, PixelBufferArrivedDelegate pixelBufferArrived, CancellationToken ct) =>
            throw new InvalidOperationException("No capture device is attached.");
    }

    public class CaptureDevice : IDisposable
    {
        public Task StartAsync() => Task.CompletedTask;

        public Task StopAsync() => Task.CompletedTask;

        public void Dispose() { }
    }

    public class PixelBuffer
    {
        /// <summary> The frame as an image file (e.g. JPEG or BMP) in memory; no device sends one here. </summary>
        public byte[] ExtractImage() => throw new InvalidOperationException("No capture device is attached.");
    }

    public class PixelBufferScope
    {
        public PixelBuffer Buffer { get; }
    }
}
