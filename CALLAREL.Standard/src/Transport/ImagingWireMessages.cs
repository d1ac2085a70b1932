namespace CALLAREL.Standard.Transport
{
    /// <summary>
    /// Messages of <see cref="CALLAREL.Standard.Transport.ImagingWire"/>, as plain texts.
    /// </summary>
    internal static class ImagingWireMessages
    {
        public static string NegativeLength() => "The imaging message has a negative length.";

        public static string ConnectionClosed() => "The imaging connection was closed by the remote side.";
    }
}
