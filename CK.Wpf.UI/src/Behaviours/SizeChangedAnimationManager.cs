/*
 * Setting the attached AnimationType hooks the element's SizeChanged event. On every size change
 * the element then fades from transparent to opaque while sliding up 15 units into place, over 100
 * ms. The chosen SizeChangedAnimationType value is not read when animating, so any value hooks the
 * same fade-and-slide.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace JALDATIX.Wpf.UI.Behaviours;

public class SizeChangedAnimationManager : DependencyObject
{
    public static readonly DependencyProperty AnimationTypeProperty = DependencyProperty.RegisterAttached( nameof(AnimationType), typeof(SizeChangedAnimationType), typeof(SizeChangedAnimationManager), new FrameworkPropertyMetadata( SizeChangedAnimationType.None, PropertyChanged ) );


    public static SizeChangedAnimationType GetAnimationType( DependencyObject dObj ) => (SizeChangedAnimationType)dObj.GetValue( AnimationTypeProperty );

    public static void SetAnimationType( DependencyObject dObj, SizeChangedAnimationType value ) => dObj.SetValue( AnimationTypeProperty, value );


    static void PropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
        if( d is FrameworkElement frameworkElement )
        {
            // Unsubscribing first keeps a single handler when AnimationType changes repeatedly.
            frameworkElement.SizeChanged -= OnSizeChanged;
            frameworkElement.SizeChanged += OnSizeChanged;
        }
    }

    static void OnSizeChanged( object sender, SizeChangedEventArgs e )
    {
        if( sender is FrameworkElement element )
        {
            FadeAnimation( element );
        }
    }

    static void FadeAnimation( FrameworkElement element )
    {
        var fadeAnimation = new DoubleAnimation( 0, 1, new Duration( TimeSpan.FromMilliseconds( 100 ) ) );
        // Moves from 15 to 0; CircleEase with EaseOut covers most of the distance early and
        // settles gently.
        var slideAnimation = new DoubleAnimation( 15, 0, new Duration( TimeSpan.FromMilliseconds( 100 ) ) )
        {
            EasingFunction = new CircleEase() { EasingMode = EasingMode.EaseOut }
        };

        // A fresh NameScope on each run means registering "TT" again does not clash with the name
        // left by an earlier run.
        NameScope.SetNameScope( element, new NameScope() );
        var translateTransform = new TranslateTransform();
        element.RegisterName( "TT", translateTransform );
        // Replaces whatever RenderTransform the element had.
        element.RenderTransform = translateTransform;
        // The fade has no target name, so it applies to the element passed to Begin.
        Storyboard.SetTargetProperty( fadeAnimation, new PropertyPath( UIElement.OpacityProperty ) );
        Storyboard.SetTargetName( slideAnimation, "TT" );
        Storyboard.SetTargetProperty( slideAnimation, new PropertyPath( TranslateTransform.YProperty ) );
        var storyboard = new Storyboard
        {
            Children =
            {
                fadeAnimation, slideAnimation
            }
        };
        // Passing the element lets the storyboard resolve "TT" through the element's name scope.
        storyboard.Begin( element );
    }
}
