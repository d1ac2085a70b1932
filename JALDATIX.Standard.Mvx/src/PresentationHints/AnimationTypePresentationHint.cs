/*
 * Wraps a PresentationHintAnimationType value in an MvvmCross presentation hint, so whoever
 * handles the hint can read the chosen type.
 */
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.MvX.PresentationHints
{
    public class AnimationTypePresentationHint : MvxPresentationHint
    {
        public PresentationHintAnimationType PresentationHintAnimationType { get; set; }

        /// <summary>
        /// As with the duration hint, the base gets a null bundle and the property holds the hint's
        /// data.
        /// </summary>
        public AnimationTypePresentationHint(PresentationHintAnimationType presentationHintAnimationType) : base((MvxBundle)null)
        {
            PresentationHintAnimationType = presentationHintAnimationType;
        }
    }
}
