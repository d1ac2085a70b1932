namespace hz
{
    /// <summary>
    /// Messages of <see cref="CALLAREL.Standard.Transport.ImagingWire"/>, as plain texts.
    /// </summary>
    internal static class ua
    {
        public static string hb() => "The imaging message has a negative length.";

        public static string hB() => "The imaging connection was closed by the remote side.";
    }
}
