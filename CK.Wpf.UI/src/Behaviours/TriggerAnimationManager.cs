/*
 * Attached properties that play a one-shot entrance animation on a FrameworkElement when its
 * AnimateTrigger value turns true. The change callback reads AnimationType and picks a routine.
 * That routine builds a Storyboard from the element's HideDelay and HideAfterAnimation values and
 * starts it on the element. InvisibleUntilTriggered only zeroes the local Opacity, so the element
 * stays unseen until the storyboard's fade-in takes over.
 */
using JALDATIX.Wpf.UI.Helpers;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace JALDATIX.Wpf.UI.Behaviours;

public class TriggerAnimationManager : DependencyObject
{
    /// <summary>
    /// The default of SlideElasticRight means setting AnimateTrigger alone is enough to get the
    /// slide. The type is read when the trigger fires, so changing it later affects only the next
    /// run.
    /// </summary>
    public static readonly DependencyProperty AnimationTypeProperty =
        DependencyProperty.RegisterAttached("AnimationType", typeof(TriggerAnimationType), typeof(TriggerAnimationManager), new FrameworkPropertyMetadata(TriggerAnimationType.SlideElasticRight));

    /// <summary>
    /// Only the change callback reacts to this, and WPF raises it only when the value actually
    /// changes, so replaying the animation takes a reset to false and then true again.
    /// </summary>
    public static readonly DependencyProperty AnimateTriggerProperty =
        DependencyProperty.RegisterAttached("AnimateTrigger", typeof(bool), typeof(TriggerAnimationManager), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnAnimateTriggerChange)));

    public static readonly DependencyProperty InvisibleUntilTriggeredProperty =
        DependencyProperty.RegisterAttached("InvisibleUntilTriggered", typeof(bool), typeof(TriggerAnimationManager), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnInvisibleUntilTriggeredChange)));

    public static readonly DependencyProperty HideAfterAnimationProperty =
        DependencyProperty.RegisterAttached("HideAfterAnimation", typeof(bool), typeof(TriggerAnimationManager), new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Milliseconds from the storyboard start to the beginning of the fade-out; read only when
    /// HideAfterAnimation is true.
    /// </summary>
    public static readonly DependencyProperty HideDelayProperty =
        DependencyProperty.RegisterAttached("HideDelay", typeof(int), typeof(TriggerAnimationManager), new FrameworkPropertyMetadata(2000));


    public static TriggerAnimationType GetAnimationType(DependencyObject dObj)
    {
        return (TriggerAnimationType)dObj.GetValue(AnimationTypeProperty);
    }
    public static void SetAnimationType(DependencyObject dObj, TriggerAnimationType value)
    {
        dObj.SetValue(AnimationTypeProperty, value);
    }

    public static bool GetAnimateTrigger(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(AnimateTriggerProperty);
    }
    public static void SetAnimateTrigger(DependencyObject dObj, bool value)
    {
        dObj.SetValue(AnimateTriggerProperty, value);
    }

    public static bool GetInvisibleUntilTriggered(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(InvisibleUntilTriggeredProperty);
    }
    public static void SetInvisibleUntilTriggered(DependencyObject dObj, bool value)
    {
        dObj.SetValue(InvisibleUntilTriggeredProperty, value);
    }

    public static bool GetHideAfterAnimation(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(HideAfterAnimationProperty);
    }
    public static void SetHideAfterAnimation(DependencyObject dObj, bool value)
    {
        dObj.SetValue(HideAfterAnimationProperty, value);
    }

    public static int GetHideDelay(DependencyObject dObj)
    {
        return (int)dObj.GetValue(HideDelayProperty);
    }
    public static void SetHideDelay(DependencyObject dObj, int value)
    {
        dObj.SetValue(HideDelayProperty, value);
    }

    /// <summary>
    /// The new value is not inspected, so the Opacity reset happens whenever the value changes.
    /// Targets that are not FrameworkElements are ignored.
    /// </summary>
    private static void OnInvisibleUntilTriggeredChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var element = d as FrameworkElement;

        if (element != null)
        {
            // Set opacity to 0 so as to not show element
            // at start when not animating.
            element.Opacity = 0;
        }
    }

    private static void OnAnimateTriggerChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var element = d as FrameworkElement;
        // Returning on false keeps the reset half of a false-then-true toggle from starting an
        // animation.
        if (element == null || GetAnimateTrigger(d) == false)
        {
            return;
        }

        // Types without a case fall through and nothing plays.
        switch (GetAnimationType(d))
        {
            case TriggerAnimationType.SlideElasticRight:
                AnimateSlideElasticRight(d, element);
                break;
        }
    }

    /// <summary>
    /// For example, the element fades in over 0–100 ms and slides X from -15 to 0 over 0–500 ms
    /// with three elastic overshoots. If HideAfterAnimation is set, it then fades out starting at HideDelay, so with the default
    /// the fade runs from 2000 to 2100 ms.
    /// </summary>
    private static void AnimateSlideElasticRight(DependencyObject dObj, FrameworkElement element)
    {
        var sb = new Storyboard();

        var opacityAnimate = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromMilliseconds(100)));
        var hideAnimate = new DoubleAnimation(1.0, 0.0, new Duration(TimeSpan.FromMilliseconds(100)));
        // BeginTime counts from the storyboard start, not from the end of the fade-in, so a
        // HideDelay below 100 makes the two opacity animations overlap.
        hideAnimate.BeginTime = TimeSpan.FromMilliseconds(GetHideDelay(dObj));
        var slideAnimate = new DoubleAnimation(-15, 0, new Duration(TimeSpan.FromMilliseconds(500)));

        slideAnimate.EasingFunction = new ElasticEase { EasingMode = EasingMode.EaseOut, Oscillations = 3 };

        // A fresh NameScope on each run keeps the name registered next from colliding with one
        // from an earlier trigger, and lets the storyboard begun on this element resolve it.
        NameScope.SetNameScope(element, new NameScope());

        var tt = new TranslateTransform();
        element.RegisterName("translateTransform", tt);
        // Replacing RenderTransform discards any transform the element already had.
        element.RenderTransform = tt;

        // The opacity animations get no target name, so they apply to the element passed to Begin.
        Storyboard.SetTargetProperty(opacityAnimate, new PropertyPath(UIElement.OpacityProperty));
        Storyboard.SetTargetProperty(hideAnimate, new PropertyPath(UIElement.OpacityProperty));
        Storyboard.SetTargetName(slideAnimate, "translateTransform");
        Storyboard.SetTargetProperty(slideAnimate, new PropertyPath(TranslateTransform.XProperty));

        sb.Children.Add(opacityAnimate);
        // Without HideAfterAnimation, the fade-in's default HoldEnd keeps Opacity at 1 after it
        // finishes, overriding the local 0 set by InvisibleUntilTriggered.
        if (GetHideAfterAnimation(dObj))
        {
            sb.Children.Add(hideAnimate);
        }
        sb.Children.Add(slideAnimate);

        sb.Begin(element);
    }
}
