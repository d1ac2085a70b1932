namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// Carries both the dialog's input settings and its outcome in one object.
    /// </summary>
    public class TextEditorDialogVMParameters
    {
        /// <summary>
        /// Gets or sets the text to edit.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the control should display multiple text lines.
        /// </summary>
        public bool IsMultiLine { get; set; }
        /// <summary>
        /// Gets or sets the dialogue title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the maximum length.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if a character count should be shown.
        /// </summary>
        public bool ShowMaxLength { get; set; }

        /// <summary>
        /// Gets or sets the result of the dialog
        /// </summary>
        public string ResultText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the dialog was canceled
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// maxLength defaults to int.MaxValue, so no limit applies unless one is given. ResultText
        /// and IsCanceled are not set here and start as null and false. A caller reading them
        /// before the dialog writes them sees an uncanceled result with no text.
        /// </summary>
        public TextEditorDialogVMParameters(
            string text,
            bool isMultiLine = false,
            string title = null,
            int maxLength = int.MaxValue,
            bool showMaxLength = false)
        {
            Text = text;
            IsMultiLine = isMultiLine;
            MaxLength = maxLength;
            Title = title;
            ShowMaxLength = showMaxLength;
        }
    }
}
