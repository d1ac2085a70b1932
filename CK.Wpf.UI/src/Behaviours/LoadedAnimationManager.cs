/*
 * Stores animation settings on an element and passes them to
 * AnimationManagerHelper.PerformAnimation each time the element raises Loaded. Only AnimationType
 * has a change callback, and that callback is what hooks Loaded. The duration, delay, scale and
 * repeat properties just hold values that are read at load time, so setting them alone starts
 * nothing, and changing them takes effect at the next load. Each Loaded event reads all seven
 * values fresh from the element.
 */
namespace JALDATIX.Wpf.UI.Behaviours;

using System.Windows;

// Runs an animation on an element each time it is loaded
public class LoadedAnimationManager : DependencyObject
{
    /// <summary>
    /// The default is None. Any change, including a change back to None, runs the Loaded hookup
    /// again, and the handler is not removed when the value returns to None.
    /// </summary>
    public static readonly DependencyProperty AnimationTypeProperty =
    DependencyProperty.RegisterAttached("AnimationType",
        typeof(AnimationType),
        typeof(LoadedAnimationManager),
        new FrameworkPropertyMetadata(AnimationType.None, OnAnimationTypeChanged));
    public static AnimationType GetAnimationType(DependencyObject dObj)
    {
        return (AnimationType)dObj.GetValue(AnimationTypeProperty);
    }

    public static void SetAnimationType(DependencyObject dObj, AnimationType value)
    {
        dObj.SetValue(AnimationTypeProperty, value);
    }

    /// <summary>
    /// Defaults to 100 when not set on the element.
    /// </summary>
    public static readonly DependencyProperty DurationMillisecondsProperty =
        DependencyProperty.RegisterAttached("DurationMilliseconds",
            typeof(int),
            typeof(LoadedAnimationManager),
            new FrameworkPropertyMetadata(100));
    public static int GetDurationMilliseconds(DependencyObject dObj)
    {
        return (int)dObj.GetValue(DurationMillisecondsProperty);
    }

    public static void SetDurationMilliseconds(DependencyObject dObj, int value)
    {
        dObj.SetValue(DurationMillisecondsProperty, value);
    }

    /// <summary>
    /// Defaults to 0, so an element without a value passes a delay of 0.
    /// </summary>
    public static readonly DependencyProperty DelayMillisecondsProperty =
        DependencyProperty.RegisterAttached("DelayMilliseconds",
            typeof(int),
            typeof(LoadedAnimationManager),
            new FrameworkPropertyMetadata(0));

    public static int GetDelayMilliseconds(DependencyObject dObj)
    {
        return (int)dObj.GetValue(DelayMillisecondsProperty);
    }

    public static void SetDelayMilliseconds(DependencyObject dObj, int value)
    {
        dObj.SetValue(DelayMillisecondsProperty, value);
    }

    /// <summary>
    /// Null by default; the nullable double is passed through unchanged for the helper to
    /// interpret.
    /// </summary>
    public static readonly DependencyProperty RelativeScaleProperty =
        DependencyProperty.RegisterAttached("RelativeScale",
            typeof(double?),
            typeof(LoadedAnimationManager),
            new FrameworkPropertyMetadata(null));

    public static double? GetRelativeScale(DependencyObject dObj)
    {
        return (double?)dObj.GetValue(RelativeScaleProperty);
    }

    public static void SetRelativeScale(DependencyObject dObj, double? value)
    {
        dObj.SetValue(RelativeScaleProperty, value);
    }

    /// <summary>
    /// Null by default, and passed through as an int? alongside the relative scale.
    /// </summary>
    public static readonly DependencyProperty AbsoluteScaleProperty =
        DependencyProperty.RegisterAttached("AbsoluteScale",
            typeof(int?),
            typeof(LoadedAnimationManager),
            new FrameworkPropertyMetadata(null));

    public static int? GetAbsoluteScale(DependencyObject dObj)
    {
        return (int?)dObj.GetValue(AbsoluteScaleProperty);
    }

    public static void SetAbsoluteScale(DependencyObject dObj, int? value)
    {
        dObj.SetValue(AbsoluteScaleProperty, value);
    }

    public static readonly DependencyProperty RepeatForeverProperty =
        DependencyProperty.RegisterAttached("RepeatForever",
            typeof(bool),
            typeof(LoadedAnimationManager),
            new FrameworkPropertyMetadata(false));

    public static bool GetRepeatForever(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(RepeatForeverProperty);
    }

    public static void SetRepeatForever(DependencyObject dObj, bool value)
    {
        dObj.SetValue(RepeatForeverProperty, value);
    }

    /// <summary>
    /// Defaults to 100 and, like RepeatForever, is read only when the element loads.
    /// </summary>
    public static readonly DependencyProperty RepeatDurationMillisecondsProperty =
        DependencyProperty.RegisterAttached("RepeatDurationMilliseconds",
            typeof(int),
            typeof(LoadedAnimationManager),
            new FrameworkPropertyMetadata(100));

    public static int GetRepeatDurationMilliseconds(DependencyObject dObj)
    {
        return (int)dObj.GetValue(RepeatDurationMillisecondsProperty);
    }

    public static void SetRepeatDurationMilliseconds(DependencyObject dObj, int value)
    {
        dObj.SetValue(RepeatDurationMillisecondsProperty, value);
    }

    /// <summary>
    /// Removing the handler before adding it keeps exactly one Loaded subscription per element,
    /// however often AnimationType changes. Without the removal, each change would add another
    /// handler, and the animation would start once per subscription.
    /// </summary>
    static void OnAnimationTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // On a target that is not a FrameworkElement, the value is stored but no Loaded handler is
        // wired, so nothing runs.
        if (d is FrameworkElement frameworkElement)
        {
            // Uninstall
            frameworkElement.Loaded -= FrameworkElement_Loaded;
            // Install
            frameworkElement.Loaded += FrameworkElement_Loaded;
        }
    }

    static void FrameworkElement_Loaded(object sender, RoutedEventArgs e)
    {
        // The values are read at the moment of loading, so an element that unloads and loads again
        // animates again with whatever settings it has then.
        if (sender is FrameworkElement frameworkElement)
            AnimationManagerHelper.PerformAnimation(frameworkElement, GetAnimationType(frameworkElement), GetDurationMilliseconds(frameworkElement), GetDelayMilliseconds(frameworkElement), GetRelativeScale(frameworkElement), GetAbsoluteScale(frameworkElement), GetRepeatForever(frameworkElement), GetRepeatDurationMilliseconds(frameworkElement));
    }
}
