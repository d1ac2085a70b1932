/*
 * Runs an entrance slide or a jiggle on a WPF element by turning an AnimationType and optional
 * scale settings into calls on AnimationHelper. PerformAnimation does the work as fire-and-forget,
 * and PerformAnimationAsync posts that same call to the element's dispatcher so it can be started
 * from any thread.
 */
using JALDATIX.Wpf.UI.Helpers;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace JALDATIX.Wpf.UI.Behaviours
{
    public static class AnimationManagerHelper
    {
        // sync + fire and forget
        public static async void PerformAnimation(
           FrameworkElement element,
           AnimationType animationType,
           int durationMilliseconds = 300,
           int delayMilliseconds = 0,

           // pour typeAnimation == Jiggle
           double? relativeScale = null,
           int? absoluteScale = null, // intensité du jiggle pendant toute l'animation (absolue en px)

           // pour infinite jiggle, renseigner repeatForever = true et repeatDurationMilliseconds!=null
           bool repeatForever = false,
           int? repeatDurationMilliseconds = null
        )
        {
            // Because the method is async void, it returns to its caller at the first await below,
            // and exceptions from the helpers do not reach the caller through a task.
            switch (animationType)
            {
                // Each slide case passes the opposite Direction (SlideLeft uses Right, SlideUp
                // uses Bottom), with an offset of absoluteScale when given and 20 px otherwise.
                case AnimationType.SlideLeft:
                    await AnimationHelper.AnimateShowFromDirectionAsync(element, duration: durationMilliseconds, valueInPixels: absoluteScale.HasValue ? absoluteScale.Value : 20, AnimationHelper.Direction.Right, delay: delayMilliseconds);
                    break;

                case AnimationType.SlideRight:
                    await AnimationHelper.AnimateShowFromDirectionAsync(element, duration: durationMilliseconds, valueInPixels: absoluteScale.HasValue ? absoluteScale.Value : 20, AnimationHelper.Direction.Left, delay: delayMilliseconds);
                    break;

                case AnimationType.SlideDown:
                    await AnimationHelper.AnimateShowFromDirectionAsync(element, duration: durationMilliseconds, valueInPixels: absoluteScale.HasValue ? absoluteScale.Value : 20, AnimationHelper.Direction.Top, delay: delayMilliseconds);
                    break;

                case AnimationType.SlideUp:
                    await AnimationHelper.AnimateShowFromDirectionAsync(element, duration: durationMilliseconds, valueInPixels: absoluteScale.HasValue ? absoluteScale.Value : 20, AnimationHelper.Direction.Bottom, delay: delayMilliseconds);
                    break;

                case AnimationType.Jiggle:
                    double jiggleAmplitude;
                    // A pixel amplitude becomes a fraction of the element's shorter side:
                    // absoluteScale 10 on a 100x50 element gives (1 / 50) * 10 = 0.2.
                    if (relativeScale == null && absoluteScale != null)
                    {
                        var sideSize = Math.Min(element.ActualWidth, element.ActualHeight);
                        double pxScaleConversionFactor = 1 / sideSize;
                        jiggleAmplitude = pxScaleConversionFactor * absoluteScale.Value;
                    }
                    else
                    {
                        // Every other combination, including one where relativeScale is given,
                        // uses the fixed amplitude 0.2.
                        jiggleAmplitude = 0.2;
                    }

                    // The repeating jiggle is started without awaiting, so this case ends as soon
                    // as it starts, while the one-shot jiggle is awaited.
                    if (repeatForever)
                    {
                        AnimationHelper.AnimateJiggleSynchronous(
                        element,
                        durationMilliseconds,
                        jiggleAmplitude,
                        repeatForever: repeatForever,
                        repeatDurationMilliseconds,
                        delay: delayMilliseconds);
                    }
                    else
                    {
                        await AnimationHelper.AnimateJiggleAsync(
                        element,
                        durationMilliseconds,
                        jiggleAmplitude,
                        delay: delayMilliseconds);
                    }

                    break;

                // Other animation types do nothing.
                default:
                    break;
            }
        }

        public static Task PerformAnimationAsync(
           FrameworkElement element,
           AnimationType animationType,
           int durationMilliseconds = 300,
           int delayMilliseconds = 0,
           double? relativeScale = null,
           int? absoluteScale = null,
           bool repeatForever = false,
           int? repeatDurationMilliseconds = null
        )
        {
            // Runs PerformAnimation on the element's UI thread, and the returned task completes
            // when that call returns, which is at its first await rather than when the animation
            // ends.
            return element.Dispatcher.InvokeAsync(() => PerformAnimation(element, animationType, durationMilliseconds, delayMilliseconds, relativeScale, absoluteScale, repeatForever, repeatDurationMilliseconds)).Task;
        }
    }
}
