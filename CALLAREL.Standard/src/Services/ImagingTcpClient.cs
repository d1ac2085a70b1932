/*
 * Keeps one TCP session to the imaging host. ConnectAsync dials with a two-second limit, starts
 * RunReadLoop on the socket, sends Hello, and waits up to HelloTimeout for the host's Hello, which
 * the loop completes. Commands go through SendAsync, which writes one framed message at a time.
 * The loop turns incoming messages into button and frame events per camera. When the loop ends, it
 * tears the session down unless a newer socket has replaced its own. _connectLock orders connect
 * against disconnect, and TearDown resets all shared state.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using JALDATIX.Device.Camera;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Transport;

namespace CALLAREL.Standard.Services {
    /// <summary>
    /// Client for the imaging listener of the MDS 3000 (its Visioscope and Visiopor cameras).
    /// Messages are <see cref="ImagingWire"/> frames: the client sends Hello and the host answers
    /// with the product keys of its cameras; frames carry the 40-byte <see cref="FrameHeaderCodec"/>
    /// header before the image data, and the header's camera id tells the two cameras apart.
    /// </summary>
    public sealed class ImagingTcpClient {
        /// <summary>
        /// Counted from after Hello is sent; a host that stays silent longer fails the connect.
        /// </summary>
        private static readonly TimeSpan HelloTimeout = TimeSpan.FromSeconds(5);

        private readonly SemaphoreSlim _connectLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private TcpClient _tcpClient;
        private CancellationTokenSource _cts;
        /// <summary>
        /// Volatile because TearDown can run on the read loop's pool thread while callers read
        /// IsConnected.
        /// </summary>
        private volatile bool _isConnected;
        private long _requestId;
        private IReadOnlyList<string> _connectedCameras = new string[0];

        public bool IsConnected => _isConnected;

        /// <summary>
        /// Product keys of the cameras the host reported in its Hello.
        /// </summary>
        public IReadOnlyList<string> ConnectedCameras => _connectedCameras;

        public event Action<bool> ConnectionStateChanged;
        public event Action VisioscopeButtonPressed;
        public event Action VisioporButtonPressed;
        public event Action<Frame> VisioscopeJpegFrameReceived;
        public event Action<Frame> VisioporJpegFrameReceived;
        public event Action<Frame> VisioscopeRawFrameReceived;
        public event Action<Frame> VisioporRawFrameReceived;

        /// <summary>
        /// Connects, sends Hello and waits for the host's Hello. A failed or timed-out attempt
        /// tears the session down without throwing; an existing session is kept.
        /// </summary>
        public async Task ConnectAsync(string host, int port, CancellationToken ct = default) {
            await _connectLock.WaitAsync(ct).ConfigureAwait(false);
            try {
                // While a session is open, the call returns without dialing and ignores host and
                // port.
                if (_tcpClient != null) return;
                try {
                    _cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                    var token = _cts.Token;
                    var tmp = new TcpClient { NoDelay = true };
                    using (var dialCts = CancellationTokenSource.CreateLinkedTokenSource(ct)) {
                        // When the two seconds pass or the caller cancels, the registration closes
                        // the socket. ConnectAsync then throws into the catch below.
                        dialCts.CancelAfter(TimeSpan.FromSeconds(2));
                        using (dialCts.Token.Register(tmp.Close))
                            await tmp.ConnectAsync(host, port).ConfigureAwait(false);
                    }
                    // Set before Hello is sent, because SendAsync takes the socket from
                    // _tcpClient.
                    _tcpClient = tmp;

                    // Continuations run asynchronously, so completing Hello inside the read loop
                    // does not run the rest of ConnectAsync on the loop's thread.
                    var helloTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    _ = Task.Run(() => RunReadLoop(tmp, helloTcs, token));
                    await SendAsync(ImgMsgKind.Hello, new byte[0], token).ConfigureAwait(false);

                    using var helloCts = CancellationTokenSource.CreateLinkedTokenSource(token);
                    helloCts.CancelAfter(HelloTimeout);
                    // On timeout the wait is cancelled, the await throws, and the catch tears the
                    // session down. A read failure before Hello also surfaces here through
                    // TrySetException.
                    using var registration = helloCts.Token.Register(() => helloTcs.TrySetCanceled());
                    await helloTcs.Task.ConfigureAwait(false);
                    RaiseConnectedState(true);
                }
                catch {
                    // TearDown cancels the loop's token and clears _tcpClient. The loop then no
                    // longer finds its own socket current and skips a second TearDown.
                    TearDown();
                }
            }
            finally {
                _connectLock.Release();
            }
        }

        /// <summary>
        /// Ends the session; both cameras on this client lose their connection. Idempotent.
        /// </summary>
        public async Task DisconnectAsync() {
            await _connectLock.WaitAsync().ConfigureAwait(false);
            try {
                TearDown();
            }
            finally {
                _connectLock.Release();
            }
        }

        public Task StartLiveAsync(ImgCamType camera, CancellationToken ct) {
            return SendAsync(ImgMsgKind.StartLive, ImagingCommandCodec.PackCameraOnly((ushort)camera), ct);
        }

        public Task StopLiveAsync(ImgCamType camera, CancellationToken ct) {
            return SendAsync(ImgMsgKind.StopLive, ImagingCommandCodec.PackCameraOnly((ushort)camera), ct);
        }

        /// <summary>
        /// Requests one raw image; it arrives as a raw frame through the camera's RawFrameReceived.
        /// </summary>
        public Task CaptureRawAsync(ImgCamType camera, CancellationToken ct) {
            // Each capture gets the next id, counting from 1, and Interlocked keeps ids distinct
            // across concurrent callers.
            return SendAsync(ImgMsgKind.CaptureRaw, ImagingCommandCodec.PackCaptureRaw((ushort)camera, Interlocked.Increment(ref _requestId)), ct);
        }

        public Task SetBlueModeAsync(CancellationToken ct) {
            return SendAsync(ImgMsgKind.SetBlueMode, new byte[0], ct);
        }

        public Task SetRedModeAsync(CancellationToken ct) {
            return SendAsync(ImgMsgKind.SetRedMode, new byte[0], ct);
        }

        private async Task SendAsync(ImgMsgKind kind, byte[] payload, CancellationToken ct) {
            var client = _tcpClient ?? throw new InvalidOperationException("Not connected");
            // Serializes writes so the bytes of two commands never interleave on the stream. Hello
            // passes through the same lock.
            await _writeLock.WaitAsync(ct).ConfigureAwait(false);
            try {
                await ImagingWire.WriteMessageAsync(client.GetStream(), kind, payload, ct).ConfigureAwait(false);
            }
            finally {
                _writeLock.Release();
            }
        }

        // Reads host messages until the link ends: Hello completes the connect wait, button
        // presses and frames are raised for the camera they belong to.
        private async Task RunReadLoop(TcpClient tcpClient, TaskCompletionSource<bool> helloSource, CancellationToken ct) {
            try {
                var stream = tcpClient.GetStream();
                while (!ct.IsCancellationRequested) {
                    var (kind, payload) = await ImagingWire.ReadMessageAsync(stream, ct).ConfigureAwait(false);
                    // Kinds not listed here are read in full and dropped.
                    switch (kind) {
                        case ImgMsgKind.Hello:
                            // A later Hello only replaces the camera list; the first one has
                            // already completed the wait, so TrySetResult does nothing.
                            _connectedCameras = ImagingWire.DeserializeCameraTypes(payload) ?? new string[0];
                            helloSource.TrySetResult(true);
                            break;
                        case ImgMsgKind.ButtonPressVisioscope:
                            VisioscopeButtonPressed?.Invoke();
                            break;
                        case ImgMsgKind.ButtonPressVisiopor:
                            VisioporButtonPressed?.Invoke();
                            break;
                        case ImgMsgKind.JpegFrame:
                        case ImgMsgKind.RawFrame:
                            RaiseFrame(kind, payload);
                            break;
                    }
                }
            }
            catch (Exception ex) {
                // Once Hello has arrived, this does nothing and the loop simply ends, cancellation
                // included.
                helloSource.TrySetException(ex);
            }
            finally {
                // A loop whose socket a later ConnectAsync has replaced must not end that newer
                // session, so only the loop owning the current socket tears down.
                if (ReferenceEquals(_tcpClient, tcpClient)) TearDown();
            }
        }

        private void RaiseFrame(ImgMsgKind kind, byte[] payload) {
            var header = FrameHeaderCodec.UnpackFromPayload(payload);
            var data = new byte[header.DataLength];
            // The image data follows the header: DataLength bytes starting at FrameHeaderSize. A
            // shorter payload makes BlockCopy throw, which ends the read loop and the session.
            Buffer.BlockCopy(payload, ImagingWire.FrameHeaderSize, data, 0, header.DataLength);
            bool jpeg = kind == ImgMsgKind.JpegFrame;
            var frame = new Frame(data, header.Width, header.Height, header.BitDepth, jpeg ? FrameType.Jpeg : FrameType.Raw);
            // Any camera id other than Visioscope goes to the Visiopor events.
            var handler = (ImgCamType)header.CameraId == ImgCamType.Visioscope
                ? (jpeg ? VisioscopeJpegFrameReceived : VisioscopeRawFrameReceived)
                : (jpeg ? VisioporJpegFrameReceived : VisioporRawFrameReceived);
            handler?.Invoke(frame);
        }

        private void TearDown() {
            // Each step is guarded so that one failing step does not skip the later resets.
            try { _cts?.Cancel(); } catch { }
            try { _tcpClient?.Close(); } catch { }
            _tcpClient = null;
            try { _cts?.Dispose(); } catch { }
            _cts = null;
            _connectedCameras = new string[0];
            RaiseConnectedState(false);
        }

        private void RaiseConnectedState(bool value) {
            // The event is raised only on a change, so repeated TearDown calls report false once.
            var changed = _isConnected != value;
            _isConnected = value;
            if (changed)
                ConnectionStateChanged?.Invoke(value);
        }
    }
}
