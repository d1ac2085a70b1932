/*
 * Attached properties here configure an animation that runs each time a mouse button is released
 * over an element. Only AnimationType has a change callback, and that callback is what hooks the
 * element's PreviewMouseUp. The other properties are read afresh on every release, so later
 * changes to them apply from the next click without any rehooking. On release, all eight values go
 * unchanged to AnimationManagerHelper.PerformAnimation, which does the animating.
 */
using System.Windows;
using System.Windows.Input;

namespace JALDATIX.Wpf.UI.Behaviours;

public class MouseUpAnimationManager : DependencyObject
{
    /// <summary>
    /// WPF calls PropertyChanged only when the value actually changes, so an element is hooked only
    /// once AnimationType is set to something other than its None default.
    /// </summary>
    public static readonly DependencyProperty AnimationTypeProperty = DependencyProperty.RegisterAttached( nameof(AnimationType), typeof(AnimationType), typeof(MouseUpAnimationManager), new FrameworkPropertyMetadata( AnimationType.None, PropertyChanged ) );

    public static AnimationType GetAnimationType( DependencyObject dObj ) => (AnimationType)dObj.GetValue( AnimationTypeProperty );

    public static void SetAnimationType( DependencyObject dObj, AnimationType value ) => dObj.SetValue( AnimationTypeProperty, value );

    /// <summary>
    /// Defaults to 100 ms when not set on the element.
    /// </summary>
    public static readonly DependencyProperty DurationMillisecondsProperty = DependencyProperty.RegisterAttached( "DurationMilliseconds", typeof(int), typeof(MouseUpAnimationManager), new FrameworkPropertyMetadata( 100 ) );

    public static int GetDurationMilliseconds( DependencyObject dObj ) => (int)dObj.GetValue( DurationMillisecondsProperty );

    public static void SetDurationMilliseconds( DependencyObject dObj, int value ) => dObj.SetValue( DurationMillisecondsProperty, value );

    /// <summary>
    /// Defaults to 0, so the animation starts at once unless a delay is set.
    /// </summary>
    public static readonly DependencyProperty DelayMillisecondsProperty = DependencyProperty.RegisterAttached( "DelayMilliseconds", typeof(int), typeof(MouseUpAnimationManager), new FrameworkPropertyMetadata( 0 ) );

    public static int GetDelayMilliseconds( DependencyObject dObj ) => (int)dObj.GetValue( DelayMillisecondsProperty );

    public static void SetDelayMilliseconds( DependencyObject dObj, int value ) => dObj.SetValue( DelayMillisecondsProperty, value );

    /// <summary>
    /// Registered without a default, so it reads as null unless set; it is passed on as is.
    /// </summary>
    public static readonly DependencyProperty RelativeScaleProperty = DependencyProperty.RegisterAttached( "RelativeScale", typeof(double?), typeof(MouseUpAnimationManager), new FrameworkPropertyMetadata() );

    public static double? GetRelativeScale( DependencyObject dObj ) => (double?)dObj.GetValue( RelativeScaleProperty );

    public static void SetRelativeScale( DependencyObject dObj, double? value ) => dObj.SetValue( RelativeScaleProperty, value );

    /// <summary>
    /// Also null by default and passed on without any check.
    /// </summary>
    public static readonly DependencyProperty AbsoluteScaleProperty = DependencyProperty.RegisterAttached( "AbsoluteScale", typeof(int?), typeof(MouseUpAnimationManager), new FrameworkPropertyMetadata() );

    public static int? GetAbsoluteScale( DependencyObject dObj ) => (int?)dObj.GetValue( AbsoluteScaleProperty );

    public static void SetAbsoluteScale( DependencyObject dObj, int? value ) => dObj.SetValue( AbsoluteScaleProperty, value );


    /// <summary>
    /// Defaults to false.
    /// </summary>
    public static readonly DependencyProperty RepeatForeverProperty = DependencyProperty.RegisterAttached( "RepeatForever", typeof(bool), typeof(MouseUpAnimationManager), new FrameworkPropertyMetadata( false ) );

    public static bool GetRepeatForever( DependencyObject dObj ) => (bool)dObj.GetValue( RepeatForeverProperty );

    public static void SetRepeatForever( DependencyObject dObj, bool value ) => dObj.SetValue( RepeatForeverProperty, value );


    /// <summary>
    /// Defaults to 100 ms, the same as DurationMilliseconds.
    /// </summary>
    public static readonly DependencyProperty RepeatDurationMillisecondsProperty = DependencyProperty.RegisterAttached( "RepeatDurationMilliseconds", typeof(int), typeof(MouseUpAnimationManager), new FrameworkPropertyMetadata( 100 ) );

    public static int GetRepeatDurationMilliseconds( DependencyObject dObj ) => (int)dObj.GetValue( RepeatDurationMillisecondsProperty );

    public static void SetRepeatDurationMilliseconds( DependencyObject dObj, int value ) => dObj.SetValue( RepeatDurationMillisecondsProperty, value );


    /// <summary>
    /// Elements that are not FrameworkElements are ignored silently. Any change of AnimationType,
    /// including one back to None, runs the hookup.
    /// </summary>
    static void PropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
        if( d is FrameworkElement frameworkElement )
        {
            // Removing before adding keeps exactly one subscription, however many times
            // AnimationType changes on the same element.
            frameworkElement.PreviewMouseUp -= OnMouseUp;
            frameworkElement.PreviewMouseUp += OnMouseUp;
        }
    }

    /// <summary>
    /// Uses the tunnelling preview event, which reaches this element before the bubbling MouseUp
    /// and is raised for any mouse button.
    /// </summary>
    static void OnMouseUp( object sender, MouseButtonEventArgs e )
    {
        if( sender is FrameworkElement element )
        {
            AnimationManagerHelper.PerformAnimation( element,
                GetAnimationType( element ),
                GetDurationMilliseconds( element ),
                GetDelayMilliseconds( element ),
                GetRelativeScale( element ),
                GetAbsoluteScale( element ),
                GetRepeatForever( element ),
                GetRepeatDurationMilliseconds( element ) );
        }
    }
}
