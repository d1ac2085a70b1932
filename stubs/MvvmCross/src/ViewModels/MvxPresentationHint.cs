// Stand-in for MvvmCross (core): MvxPresentationHint, a request to the presenter to change presentation.
namespace MvvmCross.ViewModels
{
    /// <summary>Derive from this; the presenter runs the handler registered for the hint's type.</summary>
    public class MvxPresentationHint
    {
        public MvxPresentationHint(MvxBundle body)
        {
        }
    }
}
