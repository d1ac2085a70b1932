using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.DTO;
using CALLAREL.Standard.Transport;
using CALLAREL.DataModel.Serializables.Devices;

namespace CALLAREL.Standard.Services {
    /// <summary>
    /// Client for the probe server's TCP listener. Exchanges newline-delimited JSON envelopes,
    /// waits for the host's <see cref="Hello"/>, keeps the link alive with Pings and raises
    /// the measurement events the host forwards.
    /// </summary>
    public sealed class MeasurementTcpClient : IAsyncDisposable {
        /// <summary>
        /// Optional transport tuning. Set once at construction; immutable and value-compared.
        /// </summary>
        public sealed record Options(TimeSpan PingInterval, TimeSpan PongTimeout, bool EnableWatchdog, TimeSpan HelloTimeout) {
            /// <summary>
            /// Client -> host keep-alive cadence. The client drives the keep-alive and the
            /// server answers with a Pong.
            /// </summary>
            public TimeSpan PingInterval { get; init; } = PingInterval;

            /// <summary>
            /// Maximum silence since the last received Hello or Pong before the watchdog
            /// declares the link dead. Set above <see cref="PingInterval"/> so the normal
            /// Pong cadence never trips the alarm.
            /// </summary>
            public TimeSpan PongTimeout { get; init; } = PongTimeout;

            /// <summary>
            /// Master switch for the watchdog task. Hosts that never send a Pong reply can
            /// disable it without losing the read loop or the keep-alive writer.
            /// </summary>
            public bool EnableWatchdog { get; init; } = EnableWatchdog;

            /// <summary>
            /// Deadline for the host's first <see cref="Hello"/> after the TCP connect.
            /// </summary>
            public TimeSpan HelloTimeout { get; init; } = HelloTimeout;

            /// <summary>
            /// Defaults: 2s ping interval, 10s pong timeout, watchdog enabled, 15s hello timeout.
            /// </summary>
            public static Options Default => new Options(
                PingInterval: TimeSpan.FromSeconds(2),
                PongTimeout: TimeSpan.FromSeconds(10),
                EnableWatchdog: true,
                HelloTimeout: TimeSpan.FromSeconds(15));
        }

        // The DTO -> event-args bridge dispatches by wire-name through this map.
        private readonly Options _options;
        private readonly IReadOnlyDictionary<string, Type> _compatibleMeasurementEvents;

        private TcpClient _tcpClient;
        private CancellationTokenSource _cts;

        // Raised on every IsConnected transition (true on connect, false on disconnect /
        // watchdog trip).
        private volatile bool       _isConnected;
        private Action<bool>        _connectionStateChanged;
        public event Action<bool>   ConnectionStateChanged {
            add {
                Action<bool> current, desired;
                // Lock-free add. If another thread swapped the delegate between the read and the
                // exchange, CompareExchange returns a different value and the loop retries with
                // the fresh one. Delegates are immutable, so the combined value is built fresh on
                // every attempt.
                do {
                    current = _connectionStateChanged;
                    desired = current + value;
                }
                while (System.Threading.Interlocked.CompareExchange(ref _connectionStateChanged, desired, current) != current);
            }
            remove {
                Action<bool> current, desired;
                do {
                    current = _connectionStateChanged;
                    desired = current - value;
                }
                while (System.Threading.Interlocked.CompareExchange(ref _connectionStateChanged, desired, current) != current);
            }
        }

        public IReadOnlyList<DeviceInfo> ConnectedProbes {
            get {
                // The view wraps whichever list is current. Each Hello replaces the list, so a
                // view taken earlier keeps showing the old probes.
                return _connectedProbes.AsReadOnly();
            }
        }

        public DeviceInfo DeviceInfo {
            get {
                return _deviceInfo;
            }
        }

        private List<DeviceInfo> _connectedProbes = new List<DeviceInfo>();

        public bool IsConnected {
            get {
                return _isConnected;
            }
        }

        public event Action<ProbeMeasurementEventArgsBase> MeasurementReceived;
        public event Action<Exception> Faulted;

        private readonly SemaphoreSlim _connectLock = new SemaphoreSlim(1, 1);

        // Serializes append-line writes on the client's TcpClient. Multiple threads
        // can otherwise interleave UTF-8 bytes mid-line and corrupt the JSON envelope.
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Stamp recorded on connect and on every inbound Hello/Pong. The watchdog
        /// (<see cref="RunWatchdog"/>) compares against this to detect a host that has
        /// stopped emitting traffic.
        /// </summary>
        private DateTime _lastHeartbeatUtc = DateTime.MinValue;

        /// <summary>
        /// Establishes the TCP session, starts the read loop and the keep-alive writer and
        /// waits for the host's <see cref="Hello"/> within <see cref="Options.HelloTimeout"/>.
        /// Fires ConnectionStateChanged(true) once the Hello lands. A failed or timed-out
        /// attempt tears the session down without throwing; check <see cref="IsConnected"/>. An
        /// existing session is kept.
        /// </summary>
        public async Task ConnectAsync(string host, int port, CancellationToken ct = default) {
            await _connectLock.WaitAsync(ct).ConfigureAwait(false);
            try {
                try {
                    if (_tcpClient != null) return;
                    // Linked to the caller's token, so cancelling that token after a successful
                    // connect also stops the read, ping and watchdog loops.
                    _cts = CancellationTokenSource.CreateLinkedTokenSource(ct);

                    using var dialCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
                    // This 2-second limit covers only the TCP dial, separate from HelloTimeout.
                    dialCts.CancelAfter(TimeSpan.FromSeconds(2));

                    var tmp = new TcpClient {
                        NoDelay = true,   // Nagle off - small JSON lines, latency matters.
                    };
                    using (dialCts.Token.Register(tmp.Close)) await tmp.ConnectAsync(host, port).ConfigureAwait(false);
                    _tcpClient = tmp;
                    // Seed the heartbeat stamp so the watchdog has a reference point before
                    // the first host frame arrives.
                    _lastHeartbeatUtc = DateTime.UtcNow;

                    // Closure-capture the local client so the loop's exit guard cannot mistake a
                    // later re-Connect for its own reference.
                    var owningClient = tmp;
                    // RunContinuationsAsynchronously stops TrySetResult in the read loop from
                    // running the rest of ConnectAsync inline on the read-loop thread. That would
                    // stall inbound reads until the connect path finished.
                    var helloTcs = new TaskCompletionSource<Hello>(TaskCreationOptions.RunContinuationsAsynchronously);
                    _ = Task.Run(() => RunReadLoop(owningClient, helloTcs, _cts.Token));
                    _ = Task.Run(() => RunPingLoop(owningClient, _cts.Token));

                    // Wait for the host's Hello before declaring "connected".
                    using var helloCts = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token);
                    helloCts.CancelAfter(_options.HelloTimeout);
                    // On timeout or caller cancel, the Hello wait is cancelled, so the await below
                    // throws. The catch then tears the session down. With the defaults the host
                    // has 15s after the TCP connect to greet.
                    using var registration = helloCts.Token.Register(() => helloTcs.TrySetCanceled(helloCts.Token));
                    var hello = await helloTcs.Task.ConfigureAwait(false);
                    // The read loop already stored these on Hello. Assigning them again here uses
                    // the exact Hello that completed this wait.
                    _deviceInfo = hello.Device;
                    _connectedProbes = hello.ConnectedProbes?.ToList() ?? new List<DeviceInfo>();
                    RaiseConnectedState(true);

                    // Optional watchdog - dead-link trip at PongTimeout.
                    if (_options.EnableWatchdog)
                        _ = Task.Run(() => RunWatchdog(_cts.Token));
                }
                catch {
                    // Every failure lands here, including cancel, dial timeout and Hello timeout.
                    // It resets the state and does not rethrow, so callers learn the outcome only
                    // from IsConnected.
                    await TearDownAsync().ConfigureAwait(false);
                }
            }
            finally {
                _connectLock.Release();
            }
        }

        /// <summary>
        /// Tears down the TCP session and stops background tasks. Idempotent.
        /// </summary>
        public async Task DisconnectAsync(CancellationToken ct = default) {
            // This shares the lock with ConnectAsync, so a disconnect waits for an in-flight
            // connect to finish.
            await _connectLock.WaitAsync(ct);
            try {
                await TearDownAsync().ConfigureAwait(false);
            }
            finally {
                _connectLock.Release();
            }
        }

        private async Task TearDownAsync() {
            // Cancel comes first so the loops see cancellation before the socket closes under
            // them. Reads and writes then end as cancellations rather than surfacing as faults.
            try { _cts?.Cancel(); } catch { /* swallow; we are tearing down anyway */ }
            try { _tcpClient?.Close(); } catch { }
            try { _tcpClient?.Dispose(); } catch { }
            // Clearing the field lets a later ConnectAsync pass its already-connected check. It
            // also makes the read loop's ReferenceEquals guard fail for the old client.
            _tcpClient = null;
            try { _cts?.Dispose(); } catch { }
            _cts = null;
            await Task.Yield(); // give any pending writer task a chance to observe cancel
            // This fires false only if the state was true, so tearing down an attempt that never
            // got its Hello raises no event.
            RaiseConnectedState(false);
        }

        // Pumps inbound frames until cancellation: Hello (capture device info + complete the
        // connect wait), Pong (refresh heartbeat stamp) and MeasurementEvent (dispatch through
        // the registry). One read loop per Connect.
        private async Task RunReadLoop(TcpClient tcpClient, TaskCompletionSource<Hello> helloSource, CancellationToken ct) {
            try {
                var stream = tcpClient.GetStream();

                while (!ct.IsCancellationRequested) {
                    string line = await TcpJsonLine.ReadLineAsync(stream, ct);
                    // A null line means the host closed the stream. Failing the Hello source only
                    // matters before the Hello has arrived; after that it is a no-op. The break
                    // leads into the finally, which tears the session down.
                    if (line == null) { helloSource.TrySetException(new IOException("Host closed the connection before sending Hello")); break; }

                    // Message types not handled below, such as Ping, are skipped and the loop
                    // keeps reading.
                    var env = TcpJsonLine.Deserialize<Envelope>(line);
                    switch (env.Type) {
                        case MeasurementWire.MessageType.Hello: {
                            var hello = MeasurementWire.Unwrap<Hello>(env);
                            _lastHeartbeatUtc = DateTime.UtcNow;

                            _deviceInfo = hello.Device;
                            _connectedProbes = hello.ConnectedProbes?.ToList() ?? new List<DeviceInfo>();

                            helloSource.TrySetResult(hello);
                            break;
                        }
                        case MeasurementWire.MessageType.Pong: {
                            _lastHeartbeatUtc = DateTime.UtcNow;
                            break;
                        }
                        case MeasurementWire.MessageType.MeasurementEvent: {
                            var meWire = MeasurementWire.Unwrap<MeasurementEventWire>(env);
                            if (!_compatibleMeasurementEvents.TryGetValue(meWire.EventArgsType, out var eventArgsType)) {
                                // An unmapped wire name throws out of the loop. The catch then
                                // raises Faulted and tears the whole session down, so one unknown
                                // event type ends the connection.
                                throw new NotSupportedException($"Unknown measurement event-args type {meWire.EventArgsType}");
                            }

                            var json = meWire.Payload;
                            // The payload's raw JSON is deserialized into the mapped type. If that
                            // type does not derive from MeasurementEventArgsDTOBase, the cast
                            // throws and faults the session.
                            var dto = (MeasurementEventArgsDTOBase)System.Text.Json.JsonSerializer.Deserialize(json.GetRawText(), eventArgsType);
                            var eventArgs = ConvertToEventArgs(dto);

                            // ConvertToEventArgs returns null for DTO types outside its list, and
                            // those measurements are dropped without notice.
                            if (eventArgs != null) {
                                MeasurementReceived?.Invoke(eventArgs);
                            }

                            break;
                        }
                    }
                }
            }
            catch(OperationCanceledException) {
                // This leaves the Hello wait cancelled when the loop is stopped before Hello
                // arrives, so ConnectAsync does not hang.
                helloSource.TrySetCanceled(ct);
            }
            catch (Exception ex) {
                helloSource.TrySetException(ex);
                // Faulted is raised on the read-loop thread, before the teardown in the finally.
                Faulted?.Invoke(ex);
            }
            finally {
                // Only the *current* TcpClient owns the connected state. After a teardown or a
                // re-Connect the loop's exit path must not tear down the newer session.
                if (ReferenceEquals(_tcpClient, tcpClient)) await TearDownAsync().ConfigureAwait(false);
            }
        }

        // Periodic keep-alive: emits a Ping every PingInterval for the lifetime of the connection.
        private async Task RunPingLoop(TcpClient tcpClient, CancellationToken ct) {
            try {
                var stream = tcpClient.GetStream();

                while (ct.IsCancellationRequested == false) {
                    // A fresh timestamp is built on every round, so each Ping carries the moment
                    // it was created.
                    var envelope = MeasurementWire.Wrap(MeasurementWire.MessageType.Ping, new Ping(DateTime.UtcNow.Ticks));

                    // This is shared with WriteMeasurementAsync so a Ping line never interleaves
                    // with another outgoing line.
                    await _writeLock.WaitAsync(ct);
                    try {
                        await TcpJsonLine.WriteAsync(stream, envelope, ct);
                    }
                    finally {
                        _writeLock.Release();
                    }

                    // The delay follows the write, so the first Ping goes out at once. The
                    // interval is measured from when the previous write completes.
                    await Task.Delay(_options.PingInterval, ct);
                }
            }
            catch (OperationCanceledException) {
            }
            catch (Exception ex) {
                Faulted?.Invoke(ex);
            }
        }

        // Tears the connection down once the last inbound Hello/Pong is older than PongTimeout.
        // Teardown runs through DisconnectAsync so the same path runs whether the consumer or
        // the watchdog decides it is time to let go.
        private async Task RunWatchdog(CancellationToken ct) {
            try {
                while (ct.IsCancellationRequested == false) {
                    // With the defaults (2s pings, 10s timeout), about five Pongs must go missing
                    // before a trip. Checking every 250ms means the trip can come up to 250ms
                    // after the limit. The check only runs while connected, so the window before
                    // Hello cannot trip it.
                    if (_isConnected && (DateTime.UtcNow - _lastHeartbeatUtc) > _options.PongTimeout) {
                        // DisconnectAsync takes _connectLock and cancels _cts, which is this
                        // loop's own token. The break stops the loop without waiting for that
                        // cancellation.
                        await DisconnectAsync().ConfigureAwait(false);
                        break;  // _isConnected = false, _tcpClient = null; loop is done.
                    }

                    await Task.Delay(TimeSpan.FromMilliseconds(250), ct);
                }
            }
            catch (OperationCanceledException) {
            }
            catch (Exception ex) {
                Faulted?.Invoke(ex);
            }
        }

        // Flips _isConnected and fires the subscriber event only when the state actually changes.
        private void RaiseConnectedState(bool value) {
            // The event fires only on an actual change, so repeated teardowns raise at most one
            // false.
            var changed = _isConnected != value;
            _isConnected = value;
            if (changed)
                _connectionStateChanged?.Invoke(value);
        }

        private ProbeMeasurementEventArgsBase ConvertToEventArgs(MeasurementEventArgsDTOBase dto) {
            return dto switch
            {
                CM825MeasurementEventArgsDTO cm => cm.ToEventArgs(),
                TM300MeasurementEventArgsDTO tm => tm.ToEventArgs(),
                ST500MeasurementEventArgsDTO st => st.ToEventArgs(),
                PH905MeasurementEventArgsDTO ph => ph.ToEventArgs(),
                MX18MeasurementEventArgsDTO mx => mx.ToEventArgs(),
                SM815MeasurementEventArgsDTO sm => sm.ToEventArgs(),
                CTMiniMeasurementEventArgsDTO ct => ct.ToEventArgs(),
                _ => null
            };
        }

        /// <summary>
        /// Disconnect must run before the semaphores are disposed, because it acquires
        /// _connectLock.
        /// </summary>
        public async ValueTask DisposeAsync() {
            await DisconnectAsync().ConfigureAwait(false);

            _connectLock.Dispose();
            _writeLock.Dispose();
        }

        private DeviceInfo _deviceInfo;

        public MeasurementTcpClient(IReadOnlyDictionary<string, Type> compatibleMeasurementEvents, Options options = null) {
            _compatibleMeasurementEvents = compatibleMeasurementEvents
                                          ?? throw new ArgumentNullException(nameof(compatibleMeasurementEvents));
            // A null options argument falls back to Options.Default: 2s ping, 10s pong timeout,
            // watchdog on, 15s hello timeout.
            _options = options ?? Options.Default;
        }

        // Serialised append-line write on the client's TCP stream.
        private async Task WriteMeasurementAsync<T>(string messageType, T payload, CancellationToken ct = default) {
            // The client is captured once, so a concurrent teardown that nulls the field cannot
            // change which stream this write uses.
            var localClient = _tcpClient ?? throw new InvalidOperationException("Not connected");

            var stream = localClient.GetStream();
            var envelope = MeasurementWire.Wrap(messageType, payload);

            await _writeLock.WaitAsync(ct);
            try {
                await TcpJsonLine.WriteAsync(stream, envelope, ct);
            }
            finally {
                _writeLock.Release();
            }

        }
    }
}
