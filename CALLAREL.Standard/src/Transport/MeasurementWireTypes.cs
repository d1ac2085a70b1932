using System.Collections.Generic;
using System.Text.Json;
using CALLAREL.DataModel.Serializables.Devices;

namespace CALLAREL.Standard.Transport;

/// <summary>One JSON line on the measurement link: the message type and its payload.</summary>
public sealed record Envelope(string Type, JsonElement Payload);

/// <summary>The host's greeting: the device itself and the probes connected to it.</summary>
public sealed record Hello(DeviceInfo Device, List<DeviceInfo> ConnectedProbes);

/// <summary>Keep-alive sent by the client; the host answers with a Pong.</summary>
public sealed record Ping(long Ticks);

/// <summary>A measurement event: the probe map key and the JALDATIX.ProbeFramework DTO as JSON.</summary>
public sealed record MeasurementEventWire(string EventArgsType, JsonElement Payload);
