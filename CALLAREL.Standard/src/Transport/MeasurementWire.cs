using System.Text.Json;

namespace CALLAREL.Standard.Transport;

/// <summary>
/// Messdaten-/Health-Wire-Helfer: polymorphe JSON-Envelope <c>{ type, payload }</c>.
/// </summary>
public static class MeasurementWire
{
    /// <summary>Envelope type names.</summary>
    public static class MessageType
    {
        public const string Hello = "Hello";
        public const string Ping = "Ping";
        public const string Pong = "Pong";
        public const string MeasurementEvent = "MeasurementEvent";
    }

    /// <summary>JSON-Envelope <c>{ "type", "payload" }</c> — JSON-only.</summary>
    public static Envelope Wrap<T>(string type, T payload)
    {
        // Serializing by the runtime type keeps members of derived types that the declared T would
        // drop; a null payload falls back to T.
        return new Envelope(type, JsonSerializer.SerializeToElement(payload, payload?.GetType() ?? typeof(T)));
    }

    /// <summary>Unwrap polymorpher JSON-Envelopes.</summary>
    public static T? Unwrap<T>(Envelope env)
    {
        // Deserialization uses only T; the envelope's type string is not checked here.
        return JsonSerializer.Deserialize<T>(env.Payload);
    }
}
