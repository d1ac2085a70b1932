/*
 * Holds the inputs for a color picker dialog and a slot for its result. When no preselected color
 * is given, the constructor uses red.
 */
using System.Drawing;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    public class ColorPickerDialogVMParameters
    {
        public string Title { get; set; }

        public Color PreselectedColor { get; set; }

        public string AcceptLocalizedLabel { get; set; }

        public string CancelLocalizedLabel { get; set; }

        /// <summary>
        /// The constructor never sets this, so it stays null until a choice is assigned.
        /// </summary>
        public Color? SelectedColor { get; set; }

        public ColorPickerDialogVMParameters(string title = null, Color? preselectedColor = null, string acceptLocalizedLabel = null, string cancelLocalizedLabel = null)
        {
            Title = title;
            AcceptLocalizedLabel = acceptLocalizedLabel;
            CancelLocalizedLabel = cancelLocalizedLabel;
            PreselectedColor = preselectedColor.HasValue ? preselectedColor.Value : Color.Red;
        }
    }
}
