namespace JALDATIX.Standard.MvX.PresentationHints
{
    /// <summary>
    /// PresentationHintAnimationType should only ever contain non-platform animations. If you
    /// want custom animations on the native platform, you can simply provide your own 
    /// implementations. Here is the reasoning for being platform agnostic in the animation implementation. 
    /// 
    /// On windows phone - the OS handles two kinds of animations; forward and backward, which 
    /// are defined within the application (i.e. can not be overridden through the navigationservice).
    /// As a result, platform animations will never fly on wp.
    /// </summary>
    public enum PresentationHintAnimationType
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting or reordering
        /// shifts every later value; add new members at the end if values are stored as numbers.
        /// </summary>
        ViewSlideLeft,
        ViewSlideRight,
        ViewSlideUp,
        ViewSlideDown,
        ViewGrow,
        ViewShrink,
        /// <summary>
        /// This is the only member without the View prefix.
        /// </summary>
        WindowNone
    }
}
