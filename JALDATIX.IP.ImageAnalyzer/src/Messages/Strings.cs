namespace Messages
{
    /// <summary>
    /// The texts of the analyses: the size-mismatch error, the number formats and the labels of
    /// the L*a*b* text.
    /// </summary>
    internal static class Strings
    {
        internal static string GetFirstString() => "The mask must have the same size as the image.";

        /// <summary> Rounds to two decimals; formatted and parsed in the same culture. </summary>
        internal static string GetSecondString() => "{0:0.00}";

        internal static string GetThirdString() => "0.00";

        internal static string GetFourthString() => "L*: ";

        internal static string GetFifthString() => ", a*: ";

        internal static string GetSixthString() => ", b*: ";
    }
}
