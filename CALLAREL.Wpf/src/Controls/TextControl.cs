namespace CALLAREL.Wpf.Controls
{
    /// <summary>
    /// The converter parameters that ask a text converter for upper- or lower-case text.
    /// </summary>
    public static class TextControl
    {
        public const string UpperCaseString = "uppercase";
        public const string LowerCaseString = "lowercase";
    }
}
