using System;
using System.Windows;

namespace Mvx.Wpf.Attributes
{
    /// <summary>
    /// Put on a dialog window: it is the view of ViewModel (navigated to with a Parameter), and
    /// opens with these title, size and resize settings. Title is the key of the title text in the
    /// application's resources.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class DialogWindowAttribute : Attribute
    {
        public string Title { get; set; }

        public Type ViewModel { get; set; }

        public Type Parameter { get; set; }

        public SizeToContent SizeToContent { get; set; } = SizeToContent.Manual;

        public ResizeMode ResizeMode { get; set; } = ResizeMode.CanResize;

        public double Height { get; set; } = double.NaN;

        public double Width { get; set; } = double.NaN;
    }
}
