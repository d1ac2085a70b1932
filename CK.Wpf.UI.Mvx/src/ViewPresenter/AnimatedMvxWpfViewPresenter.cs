/*
 * Presents MvvmCross view models in WPF with short storyboard transitions. A content view fades,
 * slides or scales out before the next view is created, and the new view is placed into its host
 * ContentControl and animated in at context-idle dispatcher priority. RegisterAttributeTypes
 * routes window and content presentation attributes to private handlers that call ShowWindow,
 * CloseWindow and ShowContentView, which share the base class's FrameworkElementsDictionary of
 * hosts and their element stacks. Animation choices sit in ViewAnimated and WindowAnimated, are
 * set through the public setters, are read when storyboards are built, and are reset by
 * SetDefaultAnimations after each show or window close, so one choice covers one navigation. Two
 * flags make a content show or window setup that overlaps another return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using JALDATIX.Wpf.UI.Extensions;
using JALDATIX.Wpf.UI.Mvx.Windows;
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace JALDATIX.Wpf.UI.Mvx.ViewPresenter
{
    /// <summary>
    /// Adds entry and exit animations on top of CKMvxWpfViewPresenter by overriding its attribute
    /// registration, window show and close, content show and close entry points.
    /// </summary>
    public class AnimatedMvxWpfViewPresenter : CKMvxWpfViewPresenter
    {
        /// <summary>
        /// True while ShowContentView runs; a second content show arriving meanwhile returns false
        /// without changing any host stack.
        /// </summary>
        private bool _isShowingContent;

        /// <summary>
        /// Guards ShowWindow while it builds and registers a window. It is cleared just before Show
        /// or ShowDialog, so a window opened from inside a modal dialog is not blocked by it.
        /// </summary>
        private bool _isNewWindow = false;

        /// <summary>
        /// Animation kinds shared by views and windows. Views can be set to every value except
        /// None; windows to every value except FadeIn.
        /// </summary>
        private enum WpfAnimation
        {
            None,
            FadeIn,
            SlideLeft,
            SlideRight,
            SlideUp,
            SlideDown,
            Grow,
            Shrink
        }

        /// <summary>
        /// Offset in device-independent pixels that slide animations start from or end at; for
        /// example a SlideLeft content entry moves X from 30 to 0.
        /// </summary>
        private const int FadeAnimationDirectionMove = 30;
        /// <summary>
        /// Scale delta for Grow and Shrink: 1 + 0.05 = 1.05 and 1 - 0.05 = 0.95 are the scale
        /// factors animated to or from.
        /// </summary>
        private const double GrowAnimationDirectionRatio = 0.05;

        /// <summary>
        /// Kind used for the next content navigation. ShowContentViewFromAttribute reads it for the
        /// exit animation and ShowContentView for the entry animation; it is then reset to
        /// DefaultAnimation.
        /// </summary>
        private WpfAnimation ViewAnimated { get; set; }

        /// <summary>
        /// Kind used for window entry and exit. It is read when a dialog window's load animation is
        /// built and in CloseWindow, and reset to DefaultWindowEntryAnimation after each window
        /// show or close.
        /// </summary>
        private WpfAnimation WindowAnimated { get; set; }
        
        /// <summary>
        /// Each view setter affects only the next navigation, because SetDefaultAnimations runs
        /// after every show. Call it just before the navigation it should change.
        /// </summary>
        public void SetViewAnimationToFade() => ViewAnimated = WpfAnimation.FadeIn;

        public void SetViewAnimationToSlideLeft() => ViewAnimated = WpfAnimation.SlideLeft;

        public void SetViewAnimationToSlideRight() => ViewAnimated = WpfAnimation.SlideRight;

        public void SetViewAnimationToSlideUp() => ViewAnimated = WpfAnimation.SlideUp;

        public void SetViewAnimationToSlideDown() => ViewAnimated = WpfAnimation.SlideDown;

        public void SetViewAnimationToGrow() => ViewAnimated = WpfAnimation.Grow;

        public void SetViewAnimationToShrink() => ViewAnimated = WpfAnimation.Shrink;

        /// <summary>
        /// Window setters follow the same one-shot rule. None turns off both the entry animation
        /// attached in ShowWindow and the exit animation in CloseWindow.
        /// </summary>
        public void SetWindowAnimationToNone() => WindowAnimated = WpfAnimation.None;

        public void SetWindowAnimationToSlideLeft() => WindowAnimated = WpfAnimation.SlideLeft;

        public void SetWindowAnimationToSlideRight() => WindowAnimated = WpfAnimation.SlideRight;

        public void SetWindowAnimationToSlideUp() => WindowAnimated = WpfAnimation.SlideUp;

        public void SetWindowAnimationToSlideDown() => WindowAnimated = WpfAnimation.SlideDown;

        public void SetWindowAnimationToGrow() => WindowAnimated = WpfAnimation.Grow;

        public void SetWindowAnimationToShrink() => WindowAnimated = WpfAnimation.Shrink;

        /// <summary>
        /// The duration is not reset by SetDefaultAnimations, and it applies to every storyboard
        /// built afterwards. A value of 0 gives a zero TimeSpan, so transitions go straight to
        /// their end values.
        /// </summary>
        public void SetAnimationDuration(int durationMilliseconds)
            => AnimationDuration = durationMilliseconds;

        /// <summary>
        /// Skips the entry animation for the first content shown
        /// </summary>
        private bool _fastNavigation = true;

        /// <summary>
        /// Set this to change the animation time in milliseconds
        /// </summary>
        private int AnimationDuration = 100;

        /// <summary>
        /// The default animation to use. Change it to your liking.
        /// </summary>
        private readonly WpfAnimation DefaultAnimation = WpfAnimation.FadeIn;

        /// <summary>
        /// The default animation to use. You can change it to your liking.
        /// </summary>
        private readonly WpfAnimation DefaultWindowEntryAnimation = WpfAnimation.None;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contentControl">Left to let you interact with the underlying ContentControl control</param>
        /// <param name="animationDurationMilliSeconds">Animation duration in milliseconds</param>
        public AnimatedMvxWpfViewPresenter(ContentControl contentControl, int animationDurationMilliSeconds = 100)
            : base(contentControl)
        {
            // Overwrites the field's initial 100, so the optional argument is the value in effect
            // from the first navigation.
            AnimationDuration = animationDurationMilliSeconds;

            // Starts in the same state that every show and window close returns to: a fade for
            // content and no window animation.
            SetDefaultAnimations();
        }

        /// <summary>
        /// Restores the one-shot animation choices. It is called by the constructor and at the end
        /// of ShowContentView, ShowWindow and CloseWindow.
        /// </summary>
        private void SetDefaultAnimations()
        {
            ViewAnimated = DefaultAnimation;
            WindowAnimated = DefaultWindowEntryAnimation;
        }

        /// <summary>
        /// Creates a storyboard containing a slide and fade out animation
        /// </summary>
        /// <param name="element">WPF element the storyboard will be applied to</param>
        /// <param name="animationType">The animation type that defines the direction of the animation</param>
        /// <returns>A storyboard to use with the BeginAsync method</returns>
        private Storyboard CreateSlideFadeOutAnimation(FrameworkElement element, WpfAnimation animationType)
        {
            // Exit storyboard: opacity goes from 1 to 0 while the element moves from 0 to ±30 over
            // the same duration. SlideLeft and SlideUp end at -30 (left or up); SlideRight and
            // SlideDown end at +30.
            var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation moveAnimation = new DoubleAnimation();
            
            // A fresh NameScope on each call lets RegisterName reuse the same name when this
            // element is animated again; registering a name twice in one scope throws.
            NameScope.SetNameScope(element, new NameScope());
            TranslateTransform translateTransform = new TranslateTransform();
            element.RegisterName(Constants.ViewSlideOutTranslateTransformName, translateTransform);
            // Replacing RenderTransform discards any transform the element already had.
            element.RenderTransform = translateTransform;
            
            // The fade gets no target name, so it applies to the element the storyboard is begun
            // on. The move animation finds the transform through the name registered above.
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath(UIElement.OpacityProperty));
            switch (animationType)
            {
                case WpfAnimation.SlideLeft:
                    moveAnimation = new DoubleAnimation(0, -FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideRight:
                    moveAnimation = new DoubleAnimation(0, FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideUp:
                    moveAnimation = new DoubleAnimation(0, -FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
                case WpfAnimation.SlideDown:
                    moveAnimation = new DoubleAnimation(0, FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
            }

            Storyboard.SetTargetName(moveAnimation, Constants.ViewSlideOutTranslateTransformName);
            // EaseIn keeps the move slow at the start and fast at the end, so the view speeds away
            // as it fades.
            moveAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseIn };
            var sb2 = new Storyboard();
            sb2.Children.Add(fadeOut);
            sb2.Children.Add(moveAnimation);
            return sb2;
        }

        /// <summary>
        /// Creates a storyboard containing a slide and fade in animation
        /// </summary>
        /// <param name="element">WPF element the storyboard will be applied to</param>
        /// <param name="animationType">The animation type that defines the direction of the animation</param>
        /// <returns>A storyboard to use with the BeginAsync method</returns>
        private Storyboard CreateSlideFadeAnimation(FrameworkElement element, WpfAnimation animationType)
        {
            // Mirror of the exit builder: opacity goes from 0 to 1 and the offset from ±30 back to
            // 0. SlideLeft and SlideUp start at +30, so the view travels left or up into place,
            // the same direction as the matching exit.
            var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation moveAnimation = new DoubleAnimation();
            
            // As in the exit builder, a new scope is needed before the slide-in name can be
            // registered on this element.
            NameScope.SetNameScope(element, new NameScope());
            TranslateTransform translateTransform = new TranslateTransform();
            element.RegisterName(Constants.ViewSlideInTranslateTransformName, translateTransform);
            element.RenderTransform = translateTransform;
            
            switch (animationType)
            {
                case WpfAnimation.SlideLeft:
                    moveAnimation = new DoubleAnimation(FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideRight:
                    moveAnimation = new DoubleAnimation(-FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideUp:
                    moveAnimation = new DoubleAnimation(FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
                case WpfAnimation.SlideDown:
                    moveAnimation = new DoubleAnimation(-FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
            }
            
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetName(moveAnimation, Constants.ViewSlideInTranslateTransformName);
            // EaseOut moves fast at first and settles slowly at zero offset.
            moveAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut};
            var sb2 = new Storyboard();
            sb2.Children.Add(fadeIn);
            sb2.Children.Add(moveAnimation);
            return sb2;
        }

        /// <summary>
        /// Exit storyboard for Grow and Shrink. Opacity goes from 1 to 0 while ScaleX and ScaleY go
        /// from 1 to 1.05 for Grow or to 0.95 for Shrink, both eased in.
        /// </summary>
        private Storyboard CreateGrowFadeOutAnimation(FrameworkElement element, WpfAnimation animationType)
        {
            var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation scaleXAnimation = new DoubleAnimation();
            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            NameScope.SetNameScope(element, new NameScope());
            ScaleTransform scaleTransform = new ScaleTransform();
            element.RegisterName(Constants.ViewScaleTransformName, scaleTransform);
            element.RenderTransform = scaleTransform;
            // An origin of (0.5, 0.5) scales about the element's centre instead of its top-left
            // corner.
            element.RenderTransformOrigin = new Point(0.5, 0.5);

            switch (animationType)
            {
                case WpfAnimation.Grow:
                    scaleXAnimation = new DoubleAnimation(1, 1 + GrowAnimationDirectionRatio, TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1, 1 + GrowAnimationDirectionRatio, TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
                case WpfAnimation.Shrink:
                    scaleXAnimation = new DoubleAnimation(1, 1 - GrowAnimationDirectionRatio, TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1, 1 - GrowAnimationDirectionRatio, TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
            }

            Storyboard.SetTargetProperty(fadeOut, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath(ScaleTransform.ScaleXProperty));
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath(ScaleTransform.ScaleYProperty));
            Storyboard.SetTargetName(scaleXAnimation, Constants.ViewScaleTransformName);
            Storyboard.SetTargetName(scaleYAnimation, Constants.ViewScaleTransformName);
            scaleXAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseIn };
            scaleYAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseIn  };
            var sb = new Storyboard();
            sb.Children.Add(fadeOut);
            sb.Children.Add(scaleXAnimation);
            sb.Children.Add(scaleYAnimation);
            return sb;
        }

        /// <summary>
        /// Entry used when ViewAnimated is FadeIn. Only opacity is animated, so no name scope or
        /// transform is set up.
        /// </summary>
        private Storyboard CreateFadeInAnimation(FrameworkElement element, WpfAnimation animationType)
        {
            var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(AnimationDuration));
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));
            var sb = new Storyboard();
            sb.Children.Add(fadeIn);
            return sb;
        }

        /// <summary>
        /// Exit used when ViewAnimated is FadeIn: opacity only, from 1 to 0.
        /// </summary>
        private Storyboard CreateFadeOutAnimation(FrameworkElement element, WpfAnimation animationType)
        {
            var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(AnimationDuration));
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath(UIElement.OpacityProperty));
            var sb = new Storyboard();
            sb.Children.Add(fadeOut);
            return sb;
        }

        /// <summary>
        /// Entry storyboard for Grow and Shrink. The scale starts at 0.95 for Grow or 1.05 for
        /// Shrink and eases out to 1 while opacity rises from 0 to 1.
        /// </summary>
        private Storyboard CreateGrowFadeInAnimation(FrameworkElement element, WpfAnimation animationType)
        {
            var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation scaleXAnimation = new DoubleAnimation();
            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            NameScope.SetNameScope(element, new NameScope());
            ScaleTransform scaleTransform = new ScaleTransform();
            element.RegisterName(Constants.ViewScaleTransformName, scaleTransform);
            element.RenderTransform = scaleTransform;
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            switch (animationType)
            {
                case WpfAnimation.Grow:
                    scaleXAnimation = new DoubleAnimation(1 - GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1 - GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
                case WpfAnimation.Shrink:
                    scaleXAnimation = new DoubleAnimation(1 + GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1 + GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
            }
            
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath(ScaleTransform.ScaleXProperty));
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath(ScaleTransform.ScaleYProperty));
            Storyboard.SetTargetName(scaleXAnimation, Constants.ViewScaleTransformName);
            Storyboard.SetTargetName(scaleYAnimation, Constants.ViewScaleTransformName);
            scaleXAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            scaleYAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            var sb = new Storyboard();
            sb.Children.Add(fadeIn);
            sb.Children.Add(scaleXAnimation);
            sb.Children.Add(scaleYAnimation);
            return sb;
        }

        /// <summary>
        /// Window entry for the slide kinds, with the same offsets as the content entry. The
        /// direction comes from WindowAnimated when this method runs. Unlike the other builders, it
        /// begins the storyboard on the window before returning it.
        /// </summary>
        private Storyboard CreateSlideWindowEntryAnimation(Window element)
        {
            var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation moveAnimation = new DoubleAnimation();
            NameScope.SetNameScope(element, new NameScope());
            var tt = new TranslateTransform();
            element.RegisterName(Constants.ViewSlideInTranslateTransformName, tt);
            element.RenderTransform = tt;
            switch (WindowAnimated)
            {
                case WpfAnimation.SlideLeft:
                    moveAnimation = new DoubleAnimation(FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideRight:
                    moveAnimation = new DoubleAnimation(-FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideUp:
                    moveAnimation = new DoubleAnimation(FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
                case WpfAnimation.SlideDown:
                    moveAnimation = new DoubleAnimation(-FadeAnimationDirectionMove, 0, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
            }
            
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetName(moveAnimation, Constants.ViewSlideInTranslateTransformName);
            moveAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            var sb2 = new Storyboard();
            sb2.Children.Add(fadeIn);
            sb2.Children.Add(moveAnimation);
            sb2.Begin(element);
            return sb2;
        }

        /// <summary>
        /// Window exit for the slide kinds: opacity goes from 1 to 0 and the offset from 0 to 30
        /// for SlideLeft and SlideUp, or to -30 for SlideRight and SlideDown, eased in.
        /// </summary>
        private Storyboard CreateSlideWindowExitAnimation(Window element)
        {
            var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation moveAnimation = new DoubleAnimation();
            NameScope.SetNameScope(element, new NameScope());
            var tt = new TranslateTransform();
            element.RegisterName(Constants.ViewSlideOutTranslateTransformName, tt);
            element.RenderTransform = tt;
            switch (WindowAnimated)
            {
                case WpfAnimation.SlideLeft:
                    moveAnimation = new DoubleAnimation(0, FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideRight:
                    moveAnimation = new DoubleAnimation(0, -FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.XProperty));
                    break;
                case WpfAnimation.SlideUp:
                    moveAnimation = new DoubleAnimation(0, FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
                case WpfAnimation.SlideDown:
                    moveAnimation = new DoubleAnimation(0, -FadeAnimationDirectionMove, TimeSpan.FromMilliseconds(AnimationDuration));
                    Storyboard.SetTargetProperty(moveAnimation, new PropertyPath(TranslateTransform.YProperty));
                    break;
            }
            
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetName(moveAnimation, Constants.ViewSlideOutTranslateTransformName);
            moveAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseIn };
            var sb2 = new Storyboard();
            sb2.Children.Add(fadeOut);
            sb2.Children.Add(moveAnimation);
            return sb2;
        }

        /// <summary>
        /// Window entry for Grow (scale 0.95 to 1) and Shrink (scale 1.05 to 1), eased out, with
        /// opacity 0 to 1. It only builds the storyboard and does not start it.
        /// </summary>
        private Storyboard CreateGrowWindowEntryAnimation(Window element)
        {
            var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation scaleXAnimation = new DoubleAnimation();
            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            NameScope.SetNameScope(element, new NameScope());
            var scaleTransform = new ScaleTransform();
            element.RegisterName(Constants.ViewScaleTransformName, scaleTransform);
            element.RenderTransform = scaleTransform;
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            switch (WindowAnimated)
            {
                case WpfAnimation.Grow:
                    scaleXAnimation = new DoubleAnimation(1 - GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1 - GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
                case WpfAnimation.Shrink:
                    scaleXAnimation = new DoubleAnimation(1 + GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1 + GrowAnimationDirectionRatio, 1,
                        TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
            }
            
            Storyboard.SetTargetName(scaleXAnimation, Constants.ViewScaleTransformName);
            Storyboard.SetTargetName(scaleYAnimation, Constants.ViewScaleTransformName);
            Storyboard.SetTargetProperty(fadeIn, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath(ScaleTransform.ScaleXProperty));
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath(ScaleTransform.ScaleYProperty));
            scaleXAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            scaleYAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            var sb2 = new Storyboard();
            sb2.Children.Add(fadeIn);
            sb2.Children.Add(scaleXAnimation);
            sb2.Children.Add(scaleYAnimation);
            return sb2;
        }

        /// <summary>
        /// Window exit: Grow scales from 1 to 0.95 and Shrink from 1 to 1.05, eased in, while the
        /// window fades out. The scaling is centred by the origin set below.
        /// </summary>
        private Storyboard CreateGrowWindowExitAnimation(Window element)
        {
            var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(AnimationDuration));
            DoubleAnimation scaleXAnimation = new DoubleAnimation();
            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            NameScope.SetNameScope(element, new NameScope());
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            var scaleTransform = new ScaleTransform();
            element.RegisterName(Constants.ViewScaleTransformName, scaleTransform);
            element.RenderTransform = scaleTransform;
            switch (WindowAnimated)
            {
                case WpfAnimation.Grow:
                    scaleXAnimation = new DoubleAnimation(1, 0.95, TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1, 0.95, TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
                case WpfAnimation.Shrink:
                    scaleXAnimation = new DoubleAnimation(1, 1.05, TimeSpan.FromMilliseconds(AnimationDuration));
                    scaleYAnimation = new DoubleAnimation(1, 1.05, TimeSpan.FromMilliseconds(AnimationDuration));
                    break;
            }
            
            Storyboard.SetTargetProperty(fadeOut, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTargetName(scaleXAnimation, Constants.ViewScaleTransformName);
            Storyboard.SetTargetName(scaleYAnimation, Constants.ViewScaleTransformName);
            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath(ScaleTransform.ScaleXProperty));
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath(ScaleTransform.ScaleYProperty));
            scaleXAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseIn };
            scaleYAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseIn };
            var sb2 = new Storyboard();
            sb2.Children.Add(fadeOut);
            sb2.Children.Add(scaleXAnimation);
            sb2.Children.Add(scaleYAnimation);
            return sb2;
        }

        /// <summary>
        /// Shows the new content hidden and animates it in once the dispatcher is idle.
        /// The first content shown is not animated. Calls made while another content is being shown are ignored.
        /// </summary>
        protected override async Task<bool> ShowContentView(FrameworkElement element, MvxContentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // A show already under way wins; this call changes nothing and reports false.
            if (_isShowingContent)
            {
                return false;
            }

            _isShowingContent = true;
            // Reads the stack of the first host in the dictionary, which need not be the host that
            // ShowContent targets below.
            var hostEntry = FrameworkElementsDictionary.FirstOrDefault();
            Stack<FrameworkElement> frameworkElementsStack = hostEntry.Value;
            // Worked example when both are the same host. With stack [A, B] (B on top) and
            // StackNavigation false, this pop leaves [A]; ShowContent then pops A and pushes C,
            // giving [C]. With StackNavigation true the result is [A, C]. With an empty stack
            // nothing is popped here and the element keeps its opacity.
            if (frameworkElementsStack.Count != 0)
            {
                // Set before the element is placed, so it is not drawn at full opacity before the
                // entry animation raises it.
                element.Opacity = 0;
                frameworkElementsStack.Pop();
            }

            // Places the element in its host ContentControl and updates that host's stack.
            await ShowContent(element, attribute, request);

            // The first call only clears _fastNavigation, so the first content appears without an
            // entry animation.
            if (!_fastNavigation)
            {
                // Animate in
                await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    // Picks the entry builder that matches the exit chosen in
                    // ShowContentViewFromAttribute; the slide kinds go to the else branch.
                    if (ViewAnimated == WpfAnimation.FadeIn)
                    {
                        await CreateFadeInAnimation(element, ViewAnimated).BeginAsync(element);
                    }
                    else if (ViewAnimated is WpfAnimation.Grow or WpfAnimation.Shrink)
                    {
                        await CreateGrowFadeInAnimation(element, ViewAnimated).BeginAsync(element);
                    }
                    else
                    {
                        await CreateSlideFadeAnimation(element, ViewAnimated).BeginAsync(element);
                    }
                }), DispatcherPriority.ContextIdle);
            }
            else
            {
                _fastNavigation = false;
            }

            _isShowingContent = false;
            // Makes the next navigation use the default fade unless a setter is called again.
            SetDefaultAnimations();
            return true;
        }

        /// <summary>
        /// Derived classes can override this; this version completes synchronously with true. With
        /// no hosts registered, Keys.Last() throws InvalidOperationException.
        /// </summary>
        protected virtual Task<bool> ShowContent(FrameworkElement element, MvxContentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // If there are multiple content control/host, we will target the asked one by window identifier
            // Also, when there is no custom navigation, we target the last content control
            var contentControl = FrameworkElementsDictionary.Keys.FirstOrDefault(x => (x as MvxWindow)?.Identifier == attribute.WindowIdentifier) ??
                                 FrameworkElementsDictionary.Keys.Last();

            // If the user asked to change the presented content, we remove the top one and add the new one to the top in the FrameworkElementStack 
            if (!attribute.StackNavigation && FrameworkElementsDictionary[contentControl].Any())
            {
                FrameworkElementsDictionary[contentControl].Pop();
            }

            // Pushed in both cases; with StackNavigation true the earlier element stays beneath it
            // in the stack.
            FrameworkElementsDictionary[contentControl].Push(element);
            // The FrameworkElement could be something else than a MvxWpfView so we need to pass it here
            contentControl.Content = element;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Builds or adopts a window for the element, registers it as a host with its own stack,
        /// attaches a load animation to dialog windows, and shows it. A call made while another
        /// ShowWindow is still setting up returns false.
        /// </summary>
        protected override Task<bool> ShowWindow(FrameworkElement element, MvxWindowPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (_isNewWindow) return Task.FromResult(false);
            _isNewWindow = true;
            Window window;
            // If element is an IMvxWindow
            if (element is IMvxWindow mvxWindow)
            {
                // Elements implementing IMvxWindow are cast to Window here. Identifier comes from
                // the attribute, or from the view's type name when the attribute has none.
                window = (element as Window)!;
                // We need to set the Identifier property from the request
                mvxWindow.Identifier = attribute.Identifier ?? element.GetType().Name;
            }
            else if (element is Window win)
            {
                // A plain Window is shown as is, without an Identifier.
                window = win;
            }
            else
            {
                // Any other element is wrapped in a new MvxWindow whose Identifier is chosen the
                // same way.
                window = new MvxWindow { Identifier = attribute.Identifier ?? element.GetType().Name };
            }

            // The Closed handler removes the window's host entry when the window closes by any
            // route.
            window.Closed += OnMvxWindowClosed;
            // Add throws if the same window is already a key.
            FrameworkElementsDictionary.Add(window, new Stack<FrameworkElement>());
            // A Window element is its own content, so only wrapped views are pushed onto the new
            // stack and set as the window's content.
            if (element is not Window)
            {
                FrameworkElementsDictionary[window].Push(element);
                window.Content = element;
            }

            // Entry animations are attached only to CKMvxDialogWindow instances; other windows
            // open without one. LoadAnimation receives the builder method, which reads
            // WindowAnimated when it is invoked, not at this point.
            if (WindowAnimated != WpfAnimation.None)
            {
                if (window is CKMvxDialogWindow dialogWindow)
                {
                    if (WindowAnimated == WpfAnimation.Grow || WindowAnimated == WpfAnimation.Shrink)
                    {
                        dialogWindow.LoadAnimation = CreateGrowWindowEntryAnimation;
                    }
                    else
                    {
                        dialogWindow.LoadAnimation = CreateSlideWindowEntryAnimation;
                    }
                }
            }

            // Cleared before showing, because ShowDialog blocks until the dialog closes. Clearing
            // it afterwards would reject every window shown from inside a modal.
            _isNewWindow = false;
            if (attribute.Modal)
            {
                // Blocks until the dialog closes, so the reset and return below happen only then;
                // Show returns at once.
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
            SetDefaultAnimations();

            return Task.FromResult(true);
        }

        /// <summary>
        /// Runs when a registered window closes. The handler detaches itself, so it runs once per
        /// window. The ContainsKey check covers windows that CloseWindow removed before calling
        /// Close.
        /// </summary>
        private void OnMvxWindowClosed(object? sender, EventArgs e)
        {
            if (sender is not Window window) return;
            window.Closed -= OnMvxWindowClosed;
            if (FrameworkElementsDictionary.ContainsKey(window))
            {
                FrameworkElementsDictionary.Remove(window);
            }
        }

        /// <summary>
        /// Tries windows first, then content views. A window matches when the window itself is an
        /// IMvxWpfView bound to toClose; a content view matches only when it is on top of some
        /// host's stack. If a match is found but its close returns false, the next case is tried;
        /// false is returned when neither case succeeds.
        /// </summary>
        public override async Task<bool> Close(IMvxViewModel toClose)
        {
            if (FrameworkElementsDictionary.Any(x => (x.Key as IMvxWpfView)?.ViewModel == toClose) && await CloseWindow(toClose))
            {
                return true;
            }

            // No windows, maybe some views?
            if (FrameworkElementsDictionary.Any(x => x.Value.Any() && (x.Value.Peek() as IMvxWpfView)?.ViewModel == toClose) && await CloseContentView(toClose))
            {
                return true;
            }

            return false;
        }

        protected override async Task<bool> CloseWindow(IMvxViewModel toClose)
        {
            // With no match, FirstOrDefault yields a default pair whose Key is null; that fails
            // the Window test below, and the method returns false.
            var page = FrameworkElementsDictionary.FirstOrDefault(x => (x.Key as IMvxWpfView)?.ViewModel == toClose);
            var control = page.Key;
            if (control is Window window)
            {
                // WindowAnimated holds whatever was set since the last reset; with the default
                // None the window closes at once. Worked example: calling
                // SetWindowAnimationToGrow() before closing runs a scale from 1 to 0.95 and a fade
                // for AnimationDuration milliseconds before Close.
                if (WindowAnimated != WpfAnimation.None)
                {
                    if (WindowAnimated == WpfAnimation.Grow || WindowAnimated == WpfAnimation.Shrink)
                    {
                        await CreateGrowWindowExitAnimation(window).BeginAsync(window);
                    }
                    else
                    {
                        await CreateSlideWindowExitAnimation(window).BeginAsync(window);
                    }
                }
                
                // Removed before Close so that OnMvxWindowClosed finds no entry and leaves the
                // dictionary as it is.
                FrameworkElementsDictionary.Remove(window);
                window.Close();
                SetDefaultAnimations();
                return true;
            }

            return false;
        }

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            return base.Show(request);
        }

        /// <summary>
        /// Content views close through the base class; this class adds no exit animation on that
        /// path.
        /// </summary>
        protected override Task<bool> CloseContentView(IMvxViewModel toClose)
        {
            return base.CloseContentView(toClose);
        }

        /// <summary>
        /// Registers which methods show and close windows and content views for each presentation attribute
        /// </summary>
        public override void RegisterAttributeTypes()
        {
            // Window attributes go to the handlers that create or close a window. Content
            // attributes go to the handlers that animate the old view out before the new one is
            // shown.
            AttributeTypesToActionsDictionary.Register<MvxWindowPresentationAttribute>(
                ShowWindowFromAttribute,
                CloseWindowFromAttribute
            );
            AttributeTypesToActionsDictionary.Register<MvxContentPresentationAttribute>(
                ShowContentViewFromAttribute,
                CloseContentViewFromAttribute
            );
        }

        private Task<bool> ShowWindowFromAttribute(Type viewModelType, MvxWindowPresentationAttribute attribute, MvxViewModelRequest request)
        {
            // The view is created from the request before ShowWindow checks its guard, so a
            // rejected call still builds a view.
            FrameworkElement element = WpfViewLoader.CreateView(request);
            return ShowWindow(element, attribute, request);
        }

        /// <summary>
        /// Closing ignores the attribute and goes through CloseWindow, so the window exit animation
        /// chosen by WindowAnimated applies.
        /// </summary>
        private Task<bool> CloseWindowFromAttribute(IMvxViewModel viewModel, MvxWindowPresentationAttribute attribute)
            => CloseWindow(viewModel);

        private async Task<bool> ShowContentViewFromAttribute(
            Type viewModelType,
            MvxContentPresentationAttribute attribute,
            MvxViewModelRequest request)
        {
            // This reads the host matched by window identifier, else the last host, as ShowContent
            // does. If that host has no stack entries, or there are no hosts,
            // frameworkElementsStack is null or empty and the exit animation is skipped.
            var hostEntry = FrameworkElementsDictionary.FirstOrDefault(x => (x.Key as MvxWindow)?.Identifier == attribute.WindowIdentifier);
            // A default KeyValuePair has a null Key, which is how a missing identifier match shows
            // up.
            if (hostEntry.Key is null)
            {
                hostEntry = FrameworkElementsDictionary.LastOrDefault();
            }
            Stack<FrameworkElement>? frameworkElementsStack = hostEntry.Value;
            // The property pattern is false for a null stack as well as for an empty one.
            if (frameworkElementsStack is { Count: > 0 })
            {
                var currentFrameworkElement = frameworkElementsStack.Peek();
                if (currentFrameworkElement is not null)
                {
                    // Animate out
                    if (ViewAnimated == WpfAnimation.FadeIn)
                    {
                        // Awaited, so the new view is created only after the old one has faded
                        // out. ShowContentView's busy check is reached only after this wait.
                        await CreateFadeOutAnimation(currentFrameworkElement, ViewAnimated)
                            .BeginAsync(currentFrameworkElement);
                    }
                    else if (ViewAnimated is WpfAnimation.Grow or WpfAnimation.Shrink) 
                    {
                        await CreateGrowFadeOutAnimation(currentFrameworkElement, ViewAnimated)
                            .BeginAsync(currentFrameworkElement);
                    }
                    else
                    {
                        await CreateSlideFadeOutAnimation(currentFrameworkElement, ViewAnimated)
                            .BeginAsync(currentFrameworkElement);
                    }
                }
            }

            // A fresh view is created for each request. If another content show is under way,
            // ShowContentView returns false and this view is never placed.
            var newFrameworkElement = WpfViewLoader.CreateView(request);
            return await ShowContentView(newFrameworkElement, attribute, request) ;
        }

        private Task<bool> CloseContentViewFromAttribute(
            IMvxViewModel viewModel,
            MvxContentPresentationAttribute attribute)
        {
            // The attribute is not used; closing follows the base content-view path.
            return CloseContentView(viewModel);
        }
    }
}
