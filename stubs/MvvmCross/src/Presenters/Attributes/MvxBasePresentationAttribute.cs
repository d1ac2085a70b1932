// Stand-in for MvvmCross (core): presentation attributes, which say how a view is shown.
using System;

namespace MvvmCross.Presenters.Attributes
{
    public interface IMvxPresentationAttribute
    {
        Type ViewType { get; set; }
        Type ViewModelType { get; set; }
    }

    /// <summary>Base of the platform's attributes put on view classes (e.g. a window or content presentation).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public abstract class MvxBasePresentationAttribute : Attribute, IMvxPresentationAttribute
    {
        public Type ViewType { get; set; }
        public Type ViewModelType { get; set; }
    }
}
