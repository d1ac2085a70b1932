/*
 * Wraps an animation length in milliseconds in an MvvmCross presentation hint.
 */
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.MvX.PresentationHints
{
    public class AnimationDurationPresentationHint : MvxPresentationHint
    {
        public int AnimationDurationMilliseconds { get; set; }

        /// <summary>
        /// The cast to MvxBundle picks which base constructor receives the null, so no bundle is
        /// attached.
        /// </summary>
        public AnimationDurationPresentationHint(int animationDurationMilliseconds) : base((MvxBundle)null)
        {
            AnimationDurationMilliseconds = animationDurationMilliseconds;
        }
    }
}
