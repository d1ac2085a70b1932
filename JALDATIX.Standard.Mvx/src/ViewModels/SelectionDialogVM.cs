using JALDATIX.Standard.Helpers;
using System;
using System.Collections.Generic;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// Item im SelectionDialog
    /// </summary>
    public class SelectionDialogItem
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="returnValue">Returns this value if selected</param>
        /// <param name="label">Text on the button representing this item</param>
        public SelectionDialogItem(object returnValue, string label = null)
        {
            // A null, empty or whitespace-only label means the label is derived from the return
            // value, so passing "" behaves the same as passing nothing.
            if (string.IsNullOrWhiteSpace(label))
            {
                // Enum values go through their display attribute instead of ToString, so the
                // button shows the display text rather than the member name.
                var enumValue = returnValue as System.Enum;

                if (enumValue != null)
                {
                    Label = AttributeHelper.GetDisplayAttributeStringFromEnum(enumValue);
                }
                else
                {
                    // With no usable label a null returnValue throws here, so callers relying on a
                    // derived label must pass a non-null value.
                    Label = returnValue.ToString();
                }
            }
            else
            {
                Label = label;
            }

            // The value is stored unchanged; only the label is derived, so two items may share a
            // label yet return different values.
            ReturnValue = returnValue;
        }

        /// <summary>
        /// Text on the button representing this item
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Returns this value if selected
        /// </summary>
        public object ReturnValue { get; set; }
    }

    /// <summary>
    /// Inputs for the SelectionDialog
    /// </summary>
    public class SelectionDialogVMParameters
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="selectionItems">Items to display</param>
        /// <param name="text">Text to display above the items</param>
        /// <param name="columns">Items will be distributed vertically into this number of columns</param>
        /// <param name="showCancel">When true the user can abort the dialog</param>
        /// <param name="showDontAskMeAgain">Shows a check box the user can tick to prevent further notifications of this kind</param>
        /// <param name="checkBoxMSG">the message next to the checkbox the user can tick to prevent further notifications of this kind</param>
        public SelectionDialogVMParameters(List<SelectionDialogItem> selectionItems, string text, int columns = 1, bool showCancel = true, bool showDontAskMeAgain = false, string checkBoxMSG = "")
        {
            Text = text;
            // The list is stored as given, not copied, so later changes by the caller show up in
            // the dialog.
            SelectionItems = selectionItems;
            ShowCancel = showCancel;
            CheckBoxMSG = checkBoxMSG;
            ShowDontAskMeAgain = showDontAskMeAgain;

            // Zero or negative column counts are clamped to 1, e.g. columns = 0 or -3 gives
            // Columns = 1, so the layout always has at least one column.
            if (columns < 1)
            {
                Columns = 1;
            }
            else
            {
                Columns = columns;
            }
        }

        /// <summary>
        /// the message next to the checkbox the user can tick to prevent further notifications of this kind
        /// </summary>
        public string CheckBoxMSG { get; set; }

        /// <summary>
        /// Text to display above the items
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Items to display
        /// </summary>
        public List<SelectionDialogItem> SelectionItems { get; set; }

        /// <summary>
        /// Items will be distributed vertically into this number of columns
        /// </summary>
        public int Columns { get; set; }

        /// <summary>
        /// When true the user can abort the dialog
        /// </summary>
        public bool ShowCancel { get; set; }

        /// <summary>
        /// Shows a check box the user can tick to prevent further notifications of this kind
        /// </summary>
        public bool ShowDontAskMeAgain { get; set; }

        /// <summary>
        /// Wird vom SelectionDialog befüllt
        /// </summary>
        public object ReturnValue { get; set; }

        /// <summary>
        /// Wird vom SelectionDialog befüllt
        /// </summary>
        public bool ResultShowDontAskMeAgain { get; set; }
    }
}
