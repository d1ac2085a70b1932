/*
 * Opens the first DirectShow capture device, via FlashCap, that offers a known pixel format, then
 * turns each captured buffer into a Bitmap and raises NewFrame with it. ConnectAsync must set the
 * shared device field before Start, Stop, Disconnect or Dispose act on anything, and frames arrive
 * through HandlePixelBuffer once capture is started.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FlashCap;

namespace JALDATIX.IP.Webcam
{
    public class Webcam : IDisposable
    {
        CaptureDevice device;
        CancellationTokenSource cts;
        public bool IsConnected { get; internal set; } = false;
        public Webcam()
        {
        }

        public async Task<bool> ConnectAsync()
        {
            var descriptors = new CaptureDevices().EnumerateDescriptors();
            if (descriptors == null || !descriptors.Any())
                return false;
            // Descriptors are tried in order; the loop stops at the first that opens, and an
            // exception from one moves on to the next.
            foreach (var desc in descriptors.Where(d => d.Characteristics.Any()).Where(d => d.DeviceType == DeviceTypes.DirectShow))
            {
                try
                {
                    cts = new CancellationTokenSource();
                    // Each open attempt gets its own 2000 ms cancellation, disposed in finally
                    // whether the descriptor opens, is skipped or throws.
                    cts.CancelAfter(2000);
                    var firstAvailableCharacteristics = desc.Characteristics
                        .Where(c => c.PixelFormat != PixelFormats.Unknown).FirstOrDefault();
                    if (firstAvailableCharacteristics == null)
                        continue;
                    device = await desc.OpenAsync(firstAvailableCharacteristics, HandlePixelBuffer, cts.Token).ConfigureAwait(false);
                    break;
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    cts.Dispose();
                }
            }
            // Opening does not start capture; Start must be called next.
            if (device != null)
                return true;
            return false;
        }

        public event EventHandler<WebcamEventArgs>? NewFrame;

        private void NotifyNewFrame(System.Drawing.Image image)
        {
            // Subscribers receive their own Bitmap copy, so the incoming image can be disposed
            // here.
            var args = new WebcamEventArgs(new Bitmap(image));
            image?.Dispose();
            NewFrame?.Invoke(this, args);
        }

        public void HandlePixelBuffer(PixelBufferScope bufferScope)
        {
            // Image.FromStream needs its stream for the image's lifetime, so the decoded image is
            // copied into a Bitmap before both are disposed.
            using var buffer = new MemoryStream(bufferScope.Buffer.ExtractImage());
            using var image = Image.FromStream(buffer);
            this.NotifyNewFrame(new Bitmap(image));
        }

        public void Disconnect()
        {
            var current = device;
            if (current != null)
                Task.Run(() => current.StopAsync()).GetAwaiter().GetResult();
            device?.Dispose();
        }

        public async void Start()
        {
            if (device != null)
                await device.StartAsync();
        }

        public async void Stop()
        {
            if (device != null)
                await device.StopAsync();
        }

        public void Dispose()
        {
            // Disposes without stopping capture first, unlike Disconnect.
            device?.Dispose();
        }
    }
}
