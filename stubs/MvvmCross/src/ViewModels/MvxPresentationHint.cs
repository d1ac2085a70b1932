// Stand-in for MvvmCross (core): MvxPresentationHint, a request to the presenter to change presentation.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    /// <summary>Derive from this; the presenter runs the handler registered for the hint's type.</summary>
    public class MvxPresentationHint
    {
        public MvxPresentationHint() : this((MvxBundle)null) { }

        public MvxPresentationHint(MvxBundle body)
        {
            Body = body ?? new MvxBundle();
        }

        public MvxPresentationHint(IDictionary<string, string> hints) : this(new MvxBundle(hints)) { }

        public MvxBundle Body { get; }
    }
}
