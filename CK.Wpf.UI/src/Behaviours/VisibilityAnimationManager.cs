/*
 * Animates Visibility changes of FrameworkElements by intercepting them in a coerce callback that
 * the static constructor adds to VisibilityProperty for FrameworkElement. An element is tracked in
 * a weak table once its AnimationType is set to anything but None. For a tracked element, a
 * requested change starts a Storyboard (fade, or slide with optional scale), and the coerced value
 * stays Visible so a hiding element remains on screen while it animates. When the storyboard
 * completes, FinalizeVisibility applies the requested value again, and the per-element repeat flag
 * lets that second coercion pass straight through.
 */
using JALDATIX.Wpf.UI.Helpers;
using Microsoft.Xaml.Behaviors;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace JALDATIX.Wpf.UI.Behaviours;
public class VisibilityAnimationManager : Behavior<FrameworkElement>
{
    /// <summary>
    /// Changing this adds the element to the tracked table or removes it; None, the default, leaves
    /// Visibility changes unanimated.
    /// </summary>
    public static readonly DependencyProperty AnimationTypeProperty =
       DependencyProperty.RegisterAttached("AnimationType", typeof(VisibilityAnimationType), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(VisibilityAnimationType.None, new PropertyChangedCallback(AnimationTypePropertyChanged)));

    /// <summary>
    /// Default 100 ms. Each animation runs for this long, and on a directional show it is also the
    /// wait before the slide starts.
    /// </summary>
    public static readonly DependencyProperty DurationMillisecondsProperty =
       DependencyProperty.RegisterAttached("DurationMilliseconds", typeof(int), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(100));

    public static readonly DependencyProperty DelayMillisecondsProperty =
       DependencyProperty.RegisterAttached("DelayMilliseconds", typeof(int), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(0));

    public static readonly DependencyProperty AppearDelayMillisecondsProperty =
       DependencyProperty.RegisterAttached("AppearDelayMilliseconds", typeof(int), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(0));

    /// <summary>
    /// Used only when hiding. It is passed to the fade-out, and with ChangeSize it also delays both
    /// the slide and the shrink.
    /// </summary>
    public static readonly DependencyProperty HideDelayMillisecondsProperty =
       DependencyProperty.RegisterAttached("HideDelayMilliseconds", typeof(int), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(0));

    public static readonly DependencyProperty RelativeScaleProperty =
       DependencyProperty.RegisterAttached("RelativeScale", typeof(double?), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

    /// <summary>
    /// Passed to AnimationHelper.AnimateDirection through .Value, so it must not be null or the
    /// coerce callback throws InvalidOperationException.
    /// </summary>
    public static readonly DependencyProperty AbsoluteScaleProperty =
       DependencyProperty.RegisterAttached("AbsoluteScale", typeof(int?), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(10));

    /// <summary>
    /// Honoured only once in the whole process, because the flag it relies on is static and shared
    /// by every element.
    /// </summary>
    public static readonly DependencyProperty SkipFirstAnimationProperty =
       DependencyProperty.RegisterAttached("SkipFirstAnimation", typeof(bool), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Adds a LayoutTransform scale to directional animations so the space the element takes grows
    /// or shrinks with it; AppearFadeInCollapseFadeOut ignores it.
    /// </summary>
    public static readonly DependencyProperty ChangeSizeProperty =
       DependencyProperty.RegisterAttached("ChangeSize", typeof(bool), typeof(VisibilityAnimationManager), new FrameworkPropertyMetadata(false));


    public static VisibilityAnimationType GetAnimationType(DependencyObject dObj)
    {
        return (VisibilityAnimationType)dObj.GetValue(AnimationTypeProperty);
    }
    public static void SetAnimationType(DependencyObject dObj, VisibilityAnimationType value)
    {
        dObj.SetValue(AnimationTypeProperty, value);
    }

    public static int GetDurationMilliseconds(DependencyObject dObj)
    {
        return (int)dObj.GetValue(DurationMillisecondsProperty);
    }
    public static void SetDurationMilliseconds(DependencyObject dObj, int value)
    {
        dObj.SetValue(DurationMillisecondsProperty, value);
    }

    public static int GetDelayMilliseconds(DependencyObject dObj)
    {
        return (int)dObj.GetValue(DelayMillisecondsProperty);
    }
    public static void SetDelayMilliseconds(DependencyObject dObj, int value)
    {
        dObj.SetValue(DelayMillisecondsProperty, value);
    }

    public static int GetAppearDelayMilliseconds(DependencyObject dObj)
    {
        return (int)dObj.GetValue(AppearDelayMillisecondsProperty);
    }
    public static void SetAppearDelayMilliseconds(DependencyObject dObj, int value)
    {
        dObj.SetValue(AppearDelayMillisecondsProperty, value);
    }

    public static int GetHideDelayMilliseconds(DependencyObject dObj)
    {
        return (int)dObj.GetValue(HideDelayMillisecondsProperty);
    }
    public static void SetHideDelayMilliseconds(DependencyObject dObj, int value)
    {
        dObj.SetValue(HideDelayMillisecondsProperty, value);
    }

    public static double? GetRelativeScale(DependencyObject dObj)
    {
        return (double?)dObj.GetValue(RelativeScaleProperty);
    }
    public static void SetRelativeScale(DependencyObject dObj, double? value)
    {
        dObj.SetValue(RelativeScaleProperty, value);
    }

    public static int? GetAbsoluteScale(DependencyObject dObj)
    {
        return (int?)dObj.GetValue(AbsoluteScaleProperty);
    }
    public static void SetAbsoluteScale(DependencyObject dObj, int? value)
    {
        dObj.SetValue(AbsoluteScaleProperty, value);
    }

    public static bool GetSkipFirstAnimation(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(SkipFirstAnimationProperty);
    }
    public static void SetSkipFirstAnimation(DependencyObject dObj, bool value)
    {
        dObj.SetValue(SkipFirstAnimationProperty, value);
    }

    public static bool GetChangeSize(DependencyObject dObj)
    {
        return (bool)dObj.GetValue(ChangeSizeProperty);
    }
    public static void SetChangeSize(DependencyObject dObj, bool value)
    {
        dObj.SetValue(ChangeSizeProperty, value);
    }

    /// <summary>
    /// This holds the elements that have an animation type, without keeping them alive. The bool
    /// is the "next coerce is a repeat" flag that IsRepeatState toggles.
    /// </summary>
    static readonly ConditionalWeakTable<FrameworkElement, StrongBox<bool>> _animatedElements = new();

    private static void AnimationTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        if (GetAnimationType(element) == VisibilityAnimationType.None)
        {
            // Removing drops the repeat flag too, so re-enabling starts again from false.
            RemoveFrameworkElement(element);
        }
        else
        {
            AddFrameworkElement(element);
        }
    }

    private static void AddFrameworkElement(FrameworkElement element)
    {
        // GetOrCreateValue keeps an existing box, so switching between two non-None types does not
        // reset the repeat flag.
        _animatedElements.GetOrCreateValue(element);
    }

    private static void RemoveFrameworkElement(FrameworkElement element)
    {
        _animatedElements.Remove(element);
    }

    /// <summary>
    /// A static constructor runs when the type is first touched, for example when one of its
    /// attached properties is set in XAML, so the hook exists only from then on. From that point it
    /// sits in front of every Visibility change on FrameworkElement and its subclasses.
    /// </summary>
    static VisibilityAnimationManager()
    {
        UIElement.VisibilityProperty.AddOwner(typeof(FrameworkElement), new FrameworkPropertyMetadata(Visibility.Visible, new PropertyChangedCallback(VisibilityChanged), new CoerceValueCallback(OnVisibilityCoerceValue)));
    }

    private static void VisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static bool _skipFirst = false;
    /// <summary>
    /// The returned object is what WPF stores as the effective Visibility, while baseValue is the
    /// requested one.
    /// </summary>
    private static object OnVisibilityCoerceValue(DependencyObject d, object baseValue)
    {
        if (d is not FrameworkElement fe) return baseValue;

        var visibility = (Visibility)baseValue;
        var isAnimated = IsAnimated(fe);
        if (!isAnimated)
        {
            return baseValue;
        }

        if (GetSkipFirstAnimation(fe) && !_skipFirst)
        {
            _skipFirst = true;
            return baseValue; // Skip the first animation
        }

        // Trace of a hide: the flag starts false, so this call returns false and sets it true, and
        // the storyboard runs. FinalizeVisibility then sets Collapsed again; that second coercion
        // gets true, resets the flag to false and lets Collapsed through.
        var isRepeat = IsRepeatState(fe);

        if (isRepeat) return baseValue;

        Storyboard storyboard = null;
        // Fade branch: a hide waits HideDelayMilliseconds and a show waits AppearDelayMilliseconds
        // before an opacity storyboard of DurationMilliseconds.
        if (GetAnimationType(fe) == VisibilityAnimationType.AppearFadeInCollapseFadeOut)
        {
            var duration = GetDurationMilliseconds(fe);
            if (visibility == Visibility.Collapsed || visibility == Visibility.Hidden)
            {
                var hideDelay = GetHideDelayMilliseconds(fe);
                storyboard = AnimationHelper.AnimateHideOpacity(fe, duration, hideDelay);
            }
            else
            {
                var appearDelay = GetAppearDelayMilliseconds(fe);
                storyboard = AnimationHelper.AnimateShowOpacity(fe, duration, appearDelay);
            }
        }
        else
        {
            // Hidden and Collapsed are both treated as a hide; any other value counts as a show.
            var directionType = AnimationHelper.DirectionType.HideTo;
            if (visibility == Visibility.Collapsed || visibility == Visibility.Hidden)
            {
                directionType = AnimationHelper.DirectionType.HideTo;
            }
            else
            {
                directionType = AnimationHelper.DirectionType.ShowFrom;
            }

            // Unlisted types fall back to Top.
            var direction = GetAnimationType(fe) switch
            {
                VisibilityAnimationType.AppearToLeftCollapseToRight => AnimationHelper.Direction.Right,
                VisibilityAnimationType.AppearToRightCollapseToLeft => AnimationHelper.Direction.Left,
                VisibilityAnimationType.AppearToTopCollapseToBottom => AnimationHelper.Direction.Bottom,
                VisibilityAnimationType.AppearToBottomCollapseToTop => AnimationHelper.Direction.Top,
                _ => AnimationHelper.Direction.Top,
            };

            // This wait applies to every directional show, whether or not ChangeSize is set.
            int delayOnShow = 0;
            if (visibility == Visibility.Visible)
            {
                // 如果需要同時動畫變化尺寸,那麼需要在顯示的動畫執行前執行
                delayOnShow = GetDurationMilliseconds(fe);
            }
            // Show example with duration 100, AppearDelay 50 and ChangeSize true: AnimateDirection
            // gets 100 + 50 = 150. The scale keyframes stay at 0 until 50 ms and reach 1 at 150
            // ms, so the element reaches full size before it slides in.
            int delayBeforeChangeScale = 0;
            if (GetChangeSize(fe))
            {
                if (directionType == AnimationHelper.DirectionType.HideTo)
                {
                    delayBeforeChangeScale = GetHideDelayMilliseconds(fe);
                }
                if (directionType == AnimationHelper.DirectionType.ShowFrom)
                {
                    delayBeforeChangeScale = GetAppearDelayMilliseconds(fe);
                }
            }
            storyboard = AnimationHelper.AnimateDirection(fe, GetDurationMilliseconds(fe), GetAbsoluteScale(fe).Value, direction, 
                directionType, delayOnShow + delayBeforeChangeScale);

            // The scale is a LayoutTransform so surrounding layout reflows as the element grows or
            // shrinks; the registered name is resolved when the storyboard is begun on fe.
            if (GetChangeSize(fe))
            {
                var scaleTransform = new ScaleTransform();

                fe.RegisterName("scaleTransform", scaleTransform);
                fe.LayoutTransform = scaleTransform;

                DoubleAnimationBase animate00 = null, animate01 = null;
                if (visibility == Visibility.Visible)
                {
                    var sizeAnimationX = new DoubleAnimationUsingKeyFrames();
                    var sizeAnimationY = new DoubleAnimationUsingKeyFrames();

                    var animationDuration = TimeSpan.FromMilliseconds(GetDurationMilliseconds(fe) + delayBeforeChangeScale);
                    sizeAnimationX.Duration = new Duration(animationDuration);
                    sizeAnimationY.Duration = new Duration(animationDuration);

                    // The local Opacity starts at 0 for a show so nothing is seen while the space
                    // opens; the hide branch sets it to 1 instead.
                    fe.Opacity = 0;

                    sizeAnimationX.KeyFrames.Add(new LinearDoubleKeyFrame(0.0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
                    if (delayBeforeChangeScale > 0)
                    {
                        sizeAnimationX.KeyFrames.Add(new LinearDoubleKeyFrame(0.0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(delayBeforeChangeScale))));
                    }
                    sizeAnimationX.KeyFrames.Add(new EasingDoubleKeyFrame(1.0, KeyTime.FromTimeSpan(animationDuration), new CircleEase { EasingMode = EasingMode.EaseOut }));

                    sizeAnimationY.KeyFrames.Add(new LinearDoubleKeyFrame(0.0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0))));
                    if (delayBeforeChangeScale > 0)
                    {
                        sizeAnimationY.KeyFrames.Add(new LinearDoubleKeyFrame(0.0, KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(delayBeforeChangeScale))));
                    }
                    sizeAnimationY.KeyFrames.Add(new EasingDoubleKeyFrame(1.0, KeyTime.FromTimeSpan(animationDuration), new CircleEase { EasingMode = EasingMode.EaseOut }));

                    animate00 = sizeAnimationX;
                    animate01 = sizeAnimationY;
                }
                else
                {
                    // Hide example with duration 100 and HideDelay 30: AnimateDirection gets 30.
                    // The shrink begins at 100 + 30 = 130 ms and runs 100 ms, from the new
                    // transform's scale of 1 down to 0.
                    var sizeAnimationX = new DoubleAnimation();
                    var sizeAnimationY = new DoubleAnimation();

                    sizeAnimationX.Duration = new Duration(TimeSpan.FromMilliseconds(GetDurationMilliseconds(fe)));
                    sizeAnimationY.Duration = new Duration(TimeSpan.FromMilliseconds(GetDurationMilliseconds(fe)));

                    fe.Opacity = 1;

                    sizeAnimationX.To = 0.0;
                    sizeAnimationX.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
                    sizeAnimationX.BeginTime = TimeSpan.FromMilliseconds(GetDurationMilliseconds(fe) + delayBeforeChangeScale);

                    sizeAnimationY.To = 0.0;
                    sizeAnimationY.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
                    sizeAnimationY.BeginTime = TimeSpan.FromMilliseconds(GetDurationMilliseconds(fe) + delayBeforeChangeScale);

                    animate00 = sizeAnimationX;
                    animate01 = sizeAnimationY;
                }

                // Both curves are identical, so sending the second to ScaleX and the first to
                // ScaleY still gives a uniform scale.
                Storyboard.SetTargetName(animate01, "scaleTransform");
                Storyboard.SetTargetProperty(animate01, new PropertyPath(ScaleTransform.ScaleXProperty));

                Storyboard.SetTargetName(animate00, "scaleTransform");
                Storyboard.SetTargetProperty(animate00, new PropertyPath(ScaleTransform.ScaleYProperty));

                storyboard.Children.Add(animate01);
                storyboard.Children.Add(animate00);
            }
        }

        // Ensure final visibility after animation
        storyboard.Completed += (sender, args) =>
        {
            // If a hide is overtaken by a request that left Visible as the local value, finalizing
            // would collapse an element that should stay shown, so the handler returns.
            if (visibility != Visibility.Visible && fe.ReadLocalValue(UIElement.VisibilityProperty) is Visibility current && current == Visibility.Visible) return;
            FinalizeVisibility(fe, visibility);
        };

        _storyboard = storyboard;
        storyboard.Begin(fe);

        // Coercing to Visible keeps a hiding element on screen while its storyboard plays; the
        // requested value is applied later in FinalizeVisibility.
        return Visibility.Visible;
    }

    static Storyboard _storyboard;


    /// <summary>
    /// 是否需要執行可見性動畫
    /// </summary>
    static bool IsAnimated(FrameworkElement element)
    {
        return _animatedElements.TryGetValue(element, out _);
    }


    /// <summary>
    /// 是否已經在動畫中
    /// </summary>
    static bool IsRepeatState(FrameworkElement element)
    {
        // Reads and flips the flag in one step and returns the old value, so successive calls
        // alternate false, true, false for each element. It relies on the element being tracked,
        // since an untracked one leaves flag null.
        _animatedElements.TryGetValue(element, out var flag);
        var isRepeat = flag.Value;
        flag.Value = !isRepeat;
        return isRepeat;
    }


    /// <summary>
    /// 最後的可見性狀態確認
    /// </summary>
    static void FinalizeVisibility(FrameworkElement fe, Visibility visibility)
    {
        // After a show the value is already Visible, so the flag is only flipped back to false.
        // After a hide, the requested value is applied again so it passes through coercion as a
        // repeat.
        if (visibility == Visibility.Visible)
        {
            IsRepeatState(fe);
        }
        else
        {
            // Setting the same Binding again builds a new expression that pulls the source value,
            // which runs the coerce callback with the repeat flag set. Assigning fe.Visibility
            // directly would replace the binding with a local value.
            if (BindingOperations.IsDataBound(fe, UIElement.VisibilityProperty))
            {
                var originBinding = BindingOperations.GetBinding(fe, UIElement.VisibilityProperty);
                BindingOperations.SetBinding(fe, UIElement.VisibilityProperty, originBinding);
            }
            else
            {
                fe.Visibility = visibility;
            }
        }
    }
}
