namespace StringResources
{
    /// <summary>
    /// The texts of the native handles' ToString: a hexadecimal prefix and format.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString1() => "0x";

        internal static string GetString2() => "x";
    }
}
