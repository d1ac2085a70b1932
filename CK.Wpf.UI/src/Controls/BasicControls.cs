using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace JALDATIX.Wpf.UI.Controls
{
    /// <summary>
    /// The application's buttons; their look comes from the application's styles.
    /// </summary>
    public class BasicButton : Button
    {
    }

    public class BasicToggleButton : ToggleButton
    {
    }

    public class BasicRadioButton : RadioButton
    {
    }

    /// <summary>
    /// A border that clips its child to its rounded corners (the top-left radius is used for all).
    /// </summary>
    public class ClipBorder : Border
    {
        protected override Size ArrangeOverride(Size finalSize)
        {
            var size = base.ArrangeOverride(finalSize);
            if (Child != null)
                Child.Clip = new RectangleGeometry(new Rect(size), CornerRadius.TopLeft, CornerRadius.TopLeft);
            return size;
        }
    }

    /// <summary>
    /// The way the wave of a wave progress bar fills it.
    /// </summary>
    public enum WaveProgressBarMode
    {
        Default,
        LeftToRight,
        RightToLeft,
        TopToBottom
    }
}
