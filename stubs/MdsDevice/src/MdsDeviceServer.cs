// Stand-in for the MDS 3000 measurement device: its probe listener (newline-delimited JSON) and camera listener (binary frames) on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Devices;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Transport;

namespace MdsDevice
{
    /// <summary>
    /// Greets each probe client with a Hello listing the given probes and answers each Ping with a
    /// Pong; <see cref="MeasureAsync"/> is a probe's turn. Each camera client gets a Hello with the
    /// given cameras, live JPEG frames of the camera's image between StartLive and StopLive, and the
    /// image's 24-bit BGR pixels for a raw capture. Blue and red mode change nothing here.
    /// </summary>
    public sealed class MdsDeviceServer : IDisposable
    {
        private const string DeviceName = "Multi Dermascope MDS 3000";
        private static readonly TimeSpan LiveFrameInterval = TimeSpan.FromMilliseconds(100);

        private readonly MdsDeviceOptions options;
        private readonly Dictionary<string, CameraImage> images = new Dictionary<string, CameraImage>();
        private readonly List<TcpClient> connections = new List<TcpClient>();
        private readonly List<Stream> probeClients = new List<Stream>();
        private readonly SemaphoreSlim probeWriteLock = new SemaphoreSlim(1, 1);
        private readonly TcpListener measurementListener;
        private readonly TcpListener imagingListener;

        public int MeasurementPort => ((IPEndPoint)measurementListener.LocalEndpoint).Port;
        public int ImagingPort => ((IPEndPoint)imagingListener.LocalEndpoint).Port;

        public MdsDeviceServer(MdsDeviceOptions options)
        {
            this.options = options;
            foreach (var camera in options.Cameras)
            {
                images[camera.Key] = CameraImage.Load(camera.Value);
            }
            measurementListener = Listen(options.MeasurementPort, ServeProbesAsync);
            imagingListener = Listen(options.ImagingPort, ServeCamerasAsync);
        }

        /// <summary>
        /// The probe's turn: its measurement events go to every connected probe client.
        /// </summary>
        public async Task MeasureAsync(string probe)
        {
            if (!options.Probes.TryGetValue(probe, out var values))
            {
                return;
            }
            List<Stream> clients;
            lock (probeClients)
            {
                clients = probeClients.ToList();
            }
            foreach (var dto in ProbeEvents.Of(probe, values))
            {
                var wire = new MeasurementEventWire(probe, JsonSerializer.SerializeToElement(dto, dto.GetType()));
                foreach (var client in clients)
                {
                    await WriteProbeMessageAsync(client, MeasurementWire.Wrap(MeasurementWire.MessageType.MeasurementEvent, wire));
                }
            }
        }

        public void Dispose()
        {
            measurementListener.Stop();
            imagingListener.Stop();
            lock (connections)
            {
                connections.ForEach(c => c.Close());
            }
        }

        private TcpListener Listen(int port, Func<NetworkStream, Task> serve)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = await listener.AcceptTcpClientAsync();
                    }
                    catch (Exception)
                    {
                        return; // stopped
                    }
                    lock (connections)
                    {
                        connections.Add(client);
                    }
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await serve(client.GetStream());
                        }
                        catch (Exception)
                        {
                            // the client has gone
                        }
                        client.Close();
                    });
                }
            });
            return listener;
        }

        private async Task ServeProbesAsync(NetworkStream stream)
        {
            var device = new DeviceInfo(CALLARELDeviceType.MDS3k, options.SerialNumber, options.FirmwareVersion, DeviceName);
            var probes = options.Probes.Keys.Select(p => new DeviceInfo(CALLARELDeviceType.Undefined, name: p)).ToList();
            await WriteProbeMessageAsync(stream, MeasurementWire.Wrap(MeasurementWire.MessageType.Hello, new Hello(device, probes)));
            lock (probeClients)
            {
                probeClients.Add(stream);
            }
            try
            {
                string line;
                while ((line = await TcpJsonLine.ReadLineAsync(stream, CancellationToken.None)) != null)
                {
                    var envelope = TcpJsonLine.Deserialize<Envelope>(line);
                    if (envelope.Type == MeasurementWire.MessageType.Ping)
                    {
                        await WriteProbeMessageAsync(stream, new Envelope(MeasurementWire.MessageType.Pong, envelope.Payload));
                    }
                }
            }
            finally
            {
                lock (probeClients)
                {
                    probeClients.Remove(stream);
                }
            }
        }

        private async Task WriteProbeMessageAsync(Stream stream, Envelope envelope)
        {
            await probeWriteLock.WaitAsync();
            try
            {
                await TcpJsonLine.WriteAsync(stream, envelope, CancellationToken.None);
            }
            catch (IOException)
            {
                // the client has gone
            }
            finally
            {
                probeWriteLock.Release();
            }
        }

        private async Task ServeCamerasAsync(NetworkStream stream)
        {
            var writeLock = new SemaphoreSlim(1, 1);
            var live = new Dictionary<ushort, CancellationTokenSource>();
            try
            {
                while (true)
                {
                    var (kind, payload) = await ImagingWire.ReadMessageAsync(stream, CancellationToken.None);
                    switch (kind)
                    {
                        case ImgMsgKind.Hello:
                            await WriteCameraMessageAsync(stream, writeLock, ImgMsgKind.Hello, ImagingWire.SerializeCameraTypes(images.Keys.ToList()));
                            break;
                        case ImgMsgKind.StartLive:
                            ushort camera = ImagingCommandCodec.ReadCameraId(payload);
                            if (!live.ContainsKey(camera) && images.TryGetValue(((ImgCamType)camera).ToString(), out var image))
                            {
                                live[camera] = new CancellationTokenSource();
                                _ = StreamLiveAsync(stream, writeLock, camera, image, live[camera].Token);
                            }
                            break;
                        case ImgMsgKind.StopLive:
                            camera = ImagingCommandCodec.ReadCameraId(payload);
                            if (live.TryGetValue(camera, out var stop))
                            {
                                stop.Cancel();
                                live.Remove(camera);
                            }
                            break;
                        case ImgMsgKind.CaptureRaw:
                            var (capture, requestId) = ImagingCommandCodec.ReadCaptureRaw(payload);
                            if (images.TryGetValue(((ImgCamType)capture).ToString(), out image))
                            {
                                await WriteFrameAsync(stream, writeLock, ImgMsgKind.RawFrame, capture, requestId, image, 0);
                            }
                            break;
                    }
                }
            }
            finally
            {
                foreach (var stop in live.Values)
                {
                    stop.Cancel();
                }
            }
        }

        private static async Task StreamLiveAsync(Stream stream, SemaphoreSlim writeLock, ushort camera, CameraImage image, CancellationToken ct)
        {
            try
            {
                for (uint seq = 0; !ct.IsCancellationRequested; seq++)
                {
                    await WriteFrameAsync(stream, writeLock, ImgMsgKind.JpegFrame, camera, 0, image, seq);
                    await Task.Delay(LiveFrameInterval, ct);
                }
            }
            catch (Exception)
            {
                // stopped, or the client has gone
            }
        }

        private static Task WriteFrameAsync(Stream stream, SemaphoreSlim writeLock, ImgMsgKind kind, ushort camera, long requestId, CameraImage image, uint seq)
        {
            byte[] data = kind == ImgMsgKind.JpegFrame ? image.Jpeg : image.Raw;
            byte[] header = FrameHeaderCodec.Pack(seq, DateTime.UtcNow.Ticks, image.Width, image.Height, 24, data.Length, requestId, camera);
            return WriteCameraMessageAsync(stream, writeLock, kind, header.Concat(data).ToArray());
        }

        private static async Task WriteCameraMessageAsync(Stream stream, SemaphoreSlim writeLock, ImgMsgKind kind, byte[] payload)
        {
            await writeLock.WaitAsync();
            try
            {
                await ImagingWire.WriteMessageAsync(stream, kind, payload, CancellationToken.None);
            }
            finally
            {
                writeLock.Release();
            }
        }

        /// <summary>
        /// A camera's image as JPEG and as 24-bit BGR rows without padding.
        /// </summary>
        private sealed class CameraImage
        {
            public int Width, Height;
            public byte[] Jpeg, Raw;

            public static CameraImage Load(string file)
            {
                using (var bitmap = new Bitmap(file))
                using (var rgb = bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), PixelFormat.Format24bppRgb))
                using (var jpeg = new MemoryStream())
                {
                    rgb.Save(jpeg, ImageFormat.Jpeg);
                    var image = new CameraImage { Width = rgb.Width, Height = rgb.Height, Jpeg = jpeg.ToArray(), Raw = new byte[rgb.Width * rgb.Height * 3] };
                    var data = rgb.LockBits(new Rectangle(0, 0, rgb.Width, rgb.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    for (int y = 0; y < rgb.Height; y++)
                    {
                        Marshal.Copy(data.Scan0 + y * data.Stride, image.Raw, y * rgb.Width * 3, rgb.Width * 3);
                    }
                    rgb.UnlockBits(data);
                    return image;
                }
            }
        }
    }
}
