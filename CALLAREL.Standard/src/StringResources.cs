namespace CALLAREL.Standard
{
    /// <summary>
    /// Short texts put between message parts and property names raised by hand.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// Between a probe error and the request to try again.
        /// </summary>
        public static string StringEntry101() => " ";

        /// <summary>
        /// Between two sentences of one notification.
        /// </summary>
        public static string MessageSeparator() => " ";

        public static string StringEntry816() => "SelectedImageSet";

        public static string StringEntry817() => "SelectedImageSetRemark";
    }
}
