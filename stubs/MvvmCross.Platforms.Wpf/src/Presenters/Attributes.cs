// Stand-in for MvvmCross.Platforms.Wpf: the attributes that say how a WPF view is shown.
using System;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Wpf.Presenters.Attributes
{
    /// <summary>The view is a window of its own; a modal one is shown as a dialog.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class MvxWindowPresentationAttribute : MvxBasePresentationAttribute
    {
        public bool Modal { get; set; }

        /// <summary>The window's Identifier; by default the view's type name.</summary>
        public string Identifier { get; set; }
    }

    /// <summary>The view is shown as the content of a window (the root one unless WindowIdentifier names another).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class MvxContentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxContentPresentationAttribute() { }

        public MvxContentPresentationAttribute(Type hostViewModelType)
        {
            HostViewModelType = hostViewModelType;
        }

        /// <summary>The view model of the view that hosts this content.</summary>
        public Type HostViewModelType { get; }

        public string WindowIdentifier { get; set; }

        /// <summary>True: the view is put over the one shown; false: it replaces it.</summary>
        public bool StackNavigation { get; set; } = true;

        public bool Modal { get; set; }

        public string PresentationTag { get; set; }
    }
}
