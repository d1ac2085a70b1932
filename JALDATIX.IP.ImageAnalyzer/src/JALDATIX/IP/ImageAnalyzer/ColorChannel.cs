namespace JALDATIX.IP.ImageAnalyzer
{
    /// <summary>
    /// The blue-green-red color enumeration.
    /// </summary>
    public enum ColorChannel
    {
        /// <summary>
        /// No color.
        /// </summary>
        Natural,
        /// <summary>
        /// Red color.
        /// </summary>
        Red,
        /// <summary>
        /// Green color.
        /// </summary>
        Green,
        /// <summary>
        /// Blue color.
        /// </summary>
        Blue,
    }
}
