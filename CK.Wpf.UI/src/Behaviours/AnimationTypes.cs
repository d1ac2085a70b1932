namespace JALDATIX.Wpf.UI.Behaviours;

/// <summary>
/// Animations played on load or mouse-up; a slide names the way the element moves as it comes in.
/// </summary>
public enum AnimationType
{
    None,
    SlideLeft,
    SlideRight,
    SlideUp,
    SlideDown,
    Jiggle
}

public enum TriggerAnimationType
{
    SlideElasticRight
}

/// <summary>
/// How a Visibility change is animated: a fade, or a slide in from and out to the named sides.
/// </summary>
public enum VisibilityAnimationType
{
    None,
    AppearFadeInCollapseFadeOut,
    AppearToLeftCollapseToRight,
    AppearToRightCollapseToLeft,
    AppearToTopCollapseToBottom,
    AppearToBottomCollapseToTop
}

public enum SizeChangedAnimationType
{
    None,
    Fade
}
