/*
 * Attached properties that hide a WPF element and show it again after a wait once it loads.
 * Setting either Delay or DelayMultiplicator collapses the element and hooks its Loaded event. The
 * handler reads both values, waits their product in milliseconds, then makes the element visible.
 * Targets that are not FrameworkElements are ignored.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace JALDATIX.Wpf.UI.Behaviours
{
    public class DelayVisibilityManager : DependencyObject
    {
        /// <summary>
        /// The default is 100 ms per step. The change callback runs only when a value is set, so
        /// elements without this property are never hidden.
        /// </summary>
        public static readonly DependencyProperty DelayProperty = 
            DependencyProperty.RegisterAttached( "Delay", typeof(int),
                typeof(DelayVisibilityManager), new FrameworkPropertyMetadata(100, do_Delay));

        /// <summary>
        /// The default of 0 makes the wait zero unless it is set. For example, Delay 100 and
        /// multiplicator 3 give a 300 ms wait.
        /// </summary>
        public static readonly DependencyProperty DelayMultiplicatorProperty =
            DependencyProperty.RegisterAttached("DelayMultiplicator", typeof(int),
                typeof(DelayVisibilityManager), new FrameworkPropertyMetadata(0, do_DelayMultiplier));

        public static int GetDelay(DependencyObject dObj)
        {
            return (int)dObj.GetValue(DelayProperty);
        }

        public static void SetDelay(DependencyObject dObj, int value)
        {
            dObj.SetValue(DelayProperty, value);
        }

        public static int GetDelayMultiplicator(DependencyObject dObj)
        {
            return (int)dObj.GetValue(DelayMultiplicatorProperty);
        }

        public static void SetDelayMultiplicator(DependencyObject dObj, int value)
        {
            dObj.SetValue(DelayMultiplicatorProperty, value);
        }

        #region Private Methods

        private static void do_Delay(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement frameworkElement) return;
            // By default, do not display.
            frameworkElement.Visibility = Visibility.Collapsed;

            // Waits for event loaded to change Visibility to visible after the defined delay time.
            frameworkElement.Loaded -= ManageLoaded;
            // Removing the handler before adding it keeps one subscription when both properties
            // are set, or when one is set repeatedly.
            frameworkElement.Loaded += ManageLoaded;
        }

        private static void do_DelayMultiplier(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same steps as do_Delay, so either property alone sets up the delayed reveal.
            if (d is not FrameworkElement frameworkElement) return;
            // By default, do not display.
            frameworkElement.Visibility = Visibility.Collapsed;

            // Waits for event loaded to change Visibility to visible after the defined delay time.
            frameworkElement.Loaded -= ManageLoaded;
            frameworkElement.Loaded += ManageLoaded;
        }

        #endregion Private Methods

        #region Event methods

        /// <summary>
        /// Each Loaded event starts its own wait. After the await, execution resumes on the UI
        /// thread to set Visibility.
        /// </summary>
        private static async void ManageLoaded(object sender, RoutedEventArgs e)
        {
            var frameworkElement = sender as FrameworkElement;

            // Gets the delay time
            var delayTime = GetDelay(sender as DependencyObject);
            // Both values are read when Loaded fires, so later changes only affect the next
            // Loaded.
            var multiplicator = GetDelayMultiplicator(sender as DependencyObject);

            // Waits
            await Task.Delay(delayTime * multiplicator);

            // Displays! :)
            frameworkElement.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
