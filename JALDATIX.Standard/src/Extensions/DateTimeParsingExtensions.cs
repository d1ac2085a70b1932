namespace JALDATIX.Standard.Extensions
{
  public static class DateTimeParsingExtensions
  {
    /// <summary>
    /// Format for writing a DateTime to text with ToString and reading it back with ParseExact,
    /// e.g. "2024-03-15T11:12:05.1234567". The quoted separators are literals, so the text is the
    /// same in every culture, and the seven fraction digits keep every tick. No offset is
    /// written: the clock time comes back as written (the caller converts to UTC first when the
    /// text should mean UTC).
    /// </summary>
    public const string DefaultSerializationDateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffff";
  }
}
