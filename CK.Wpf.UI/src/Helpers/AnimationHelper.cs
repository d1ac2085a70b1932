using JALDATIX.Wpf.UI.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace JALDATIX.Wpf.UI.Helpers;

/// <summary>
/// Storyboards that fade, slide and jiggle one element. Times are in milliseconds.
/// </summary>
public static class AnimationHelper
{
    /// <summary>
    /// The side an element comes in from or goes out to.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Top,
        Bottom
    }

    public enum DirectionType
    {
        ShowFrom,
        HideTo
    }

    private const string TranslateTransformName = "directionTranslateTransform";

    /// <summary>
    /// Fades the element in while it slides to its place from valueInPixels off the given side.
    /// </summary>
    public static Task AnimateShowFromDirectionAsync(FrameworkElement element, int duration, int valueInPixels, Direction direction, int delay = 0)
        => AnimateDirection(element, duration, valueInPixels, direction, DirectionType.ShowFrom, delay).BeginAsync(element);

    /// <summary>
    /// Returns the storyboard without beginning it.
    /// </summary>
    public static Storyboard AnimateShowOpacity(FrameworkElement element, int duration, int delay = 0) => Fade(0, 1, duration, delay);

    public static Storyboard AnimateHideOpacity(FrameworkElement element, int duration, int delay = 0) => Fade(1, 0, duration, delay);

    /// <summary>
    /// A fade with a slide between the element's place and valueInPixels off the given side, not
    /// begun. The element gets a new name scope holding the slide's transform, so the caller can
    /// register more names in it before beginning the storyboard on the element.
    /// </summary>
    public static Storyboard AnimateDirection(FrameworkElement element, int duration, int valueInPixels, Direction direction, DirectionType directionType, int delay = 0)
    {
        var show = directionType == DirectionType.ShowFrom;
        double offset = direction is Direction.Left or Direction.Top ? -valueInPixels : valueInPixels;

        NameScope.SetNameScope(element, new NameScope());
        var translateTransform = new TranslateTransform();
        element.RegisterName(TranslateTransformName, translateTransform);
        element.RenderTransform = translateTransform;

        var move = new DoubleAnimation(show ? offset : 0, show ? 0 : offset, TimeSpan.FromMilliseconds(duration))
        {
            BeginTime = TimeSpan.FromMilliseconds(delay),
            EasingFunction = new CircleEase { EasingMode = show ? EasingMode.EaseOut : EasingMode.EaseIn }
        };
        Storyboard.SetTargetName(move, TranslateTransformName);
        Storyboard.SetTargetProperty(move, new PropertyPath(direction is Direction.Left or Direction.Right ? TranslateTransform.XProperty : TranslateTransform.YProperty));

        var storyboard = Fade(show ? 0 : 1, show ? 1 : 0, duration, delay);
        storyboard.Children.Add(move);
        return storyboard;
    }

    public static Task AnimateJiggleAsync(FrameworkElement element, int duration, double amplitude, int delay = 0)
        => Jiggle(element, duration, amplitude, delay).BeginAsync(element);

    /// <summary>
    /// Starts the jiggle and returns at once. With repeatForever it starts again every
    /// repeatDuration (at least duration), or back to back when repeatDuration is null.
    /// </summary>
    public static void AnimateJiggleSynchronous(FrameworkElement element, int duration, double amplitude, bool repeatForever = false, int? repeatDuration = null, int delay = 0)
    {
        var storyboard = Jiggle(element, duration, amplitude, delay);
        if (repeatForever)
        {
            storyboard.Duration = TimeSpan.FromMilliseconds(Math.Max(duration, repeatDuration ?? duration));
            storyboard.RepeatBehavior = RepeatBehavior.Forever;
        }
        storyboard.Begin(element);
    }

    private static Storyboard Fade(double from, double to, int duration, int delay)
    {
        var fade = new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(duration)) { BeginTime = TimeSpan.FromMilliseconds(delay) };
        Storyboard.SetTargetProperty(fade, new PropertyPath(UIElement.OpacityProperty));
        var storyboard = new Storyboard();
        storyboard.Children.Add(fade);
        return storyboard;
    }

    /// <summary>
    /// Scales the element about its centre up by amplitude (0.2 is 20%), down by half of it, up by
    /// a quarter of it and back to its size.
    /// </summary>
    private static Storyboard Jiggle(FrameworkElement element, int duration, double amplitude, int delay)
    {
        element.RenderTransformOrigin = new Point(0.5, 0.5);
        element.RenderTransform = new ScaleTransform();
        var storyboard = new Storyboard { BeginTime = TimeSpan.FromMilliseconds(delay) };
        foreach (var scaleProperty in new[] { ScaleTransform.ScaleXProperty, ScaleTransform.ScaleYProperty })
        {
            var scale = new DoubleAnimationUsingKeyFrames { Duration = TimeSpan.FromMilliseconds(duration) };
            scale.KeyFrames.Add(new EasingDoubleKeyFrame(1 + amplitude, KeyTime.FromPercent(0.25)));
            scale.KeyFrames.Add(new EasingDoubleKeyFrame(1 - amplitude / 2, KeyTime.FromPercent(0.5)));
            scale.KeyFrames.Add(new EasingDoubleKeyFrame(1 + amplitude / 4, KeyTime.FromPercent(0.75)));
            scale.KeyFrames.Add(new EasingDoubleKeyFrame(1, KeyTime.FromPercent(1)));
            Storyboard.SetTargetProperty(scale, new PropertyPath("(0).(1)", UIElement.RenderTransformProperty, scaleProperty));
            storyboard.Children.Add(scale);
        }
        return storyboard;
    }
}
