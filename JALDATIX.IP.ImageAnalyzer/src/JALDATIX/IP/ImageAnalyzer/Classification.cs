namespace JALDATIX.IP.ImageAnalyzer
{
    /// <summary>
    /// Enumerates the potential classifications of exam results.
    /// </summary>
    public enum Classification
    {
        /// <summary>
        /// No classification have been established.
        /// </summary>
        Unknown,

        /// <summary>
        /// The exam is classified as positive.
        /// </summary>
        Positive,

        /// <summary>
        /// The exam is classified as negative.
        /// </summary>
        Negative,
    }
}
