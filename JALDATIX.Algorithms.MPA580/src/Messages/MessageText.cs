/*
 * Supplies fixed English texts: messages 9 to 11 describe invalid curve or repetition arguments,
 * and 12 to 14 are composite format strings whose numbered placeholders are filled with computed
 * values.
 */
namespace JALDATIX.Algorithms.MPA580.Messages
{
    /// <summary>
    /// The argument errors and the verbose output formats of the parameter computations.
    /// </summary>
    internal static class MessageText
    {
        internal static string GetMessage9() => "The time and depth arrays of the curve must have the same length.";

        internal static string GetMessage10() => "The curve must hold exactly two arrays: times and depths.";

        internal static string GetMessage11() => "The number of repetitions must be at least 1.";

        internal static string GetMessage12() => "Inflection point of the extension: X = {0}, Y = {1}";

        internal static string GetMessage13() => "Inflection point of the recovery: X = {0}, Y = {1}";

        /// <summary>
        /// Four placeholders, filled in this order.
        /// </summary>
        internal static string GetMessage14() => "Q0 = {0}, AreaB = {1}, AreaBe = {2}, AreaBv = {3}";
    }
}
