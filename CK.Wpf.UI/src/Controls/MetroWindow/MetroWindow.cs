/*
 * Declares the window and control types the library's styles build on. MetroWindow adds only its
 * own automation peer, and WindowCommands adds nothing but its type. MetroThumbContentControl
 * turns a left-button press and release into bubbling DragStarted and DragCompleted routed events.
 * The press records the start point and captures the mouse; the release raises DragCompleted only
 * while that capture is still held.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace JALDATIX.Wpf.UI.Controls.MetroWindow
{
    /// <summary>
    /// The application's window; its look comes from the application's styles.
    /// </summary>
    public class MetroWindow : Window
    {
        /// <summary>
        /// Accessibility clients see the window through its own peer type.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer() => new MetroWindowAutomationPeer(this);
    }

    /// <summary>
    /// The commands shown in a window's title bar.
    /// </summary>
    public class WindowCommands : ItemsControl
    {
    }

    /// <summary>
    /// Content that reports a drag with the left mouse button as DragStarted and DragCompleted,
    /// with the offsets from where the drag started.
    /// </summary>
    public class MetroThumbContentControl : ContentControl
    {
        /// <summary>
        /// Bubbling lets an ancestor handle the drag without holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent DragStartedEvent = EventManager.RegisterRoutedEvent(nameof(DragStarted), RoutingStrategy.Bubble, typeof(DragStartedEventHandler), typeof(MetroThumbContentControl));

        public static readonly RoutedEvent DragCompletedEvent = EventManager.RegisterRoutedEvent(nameof(DragCompleted), RoutingStrategy.Bubble, typeof(DragCompletedEventHandler), typeof(MetroThumbContentControl));

        private Point _dragStart;

        public event DragStartedEventHandler DragStarted
        {
            add => AddHandler(DragStartedEvent, value);
            remove => RemoveHandler(DragStartedEvent, value);
        }

        public event DragCompletedEventHandler DragCompleted
        {
            add => AddHandler(DragCompletedEvent, value);
            remove => RemoveHandler(DragCompletedEvent, value);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // The position is taken relative to this control, so DragStarted reports a point
            // within it, not screen coordinates.
            _dragStart = e.GetPosition(this);
            // Capture keeps the button release arriving here even when the pointer has left the
            // control.
            CaptureMouse();
            RaiseEvent(new MetroThumbContentControlDragStartedEventArgs(_dragStart.X, _dragStart.Y));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // If the capture was lost, or no press came first, the release is ignored and no
            // DragCompleted is raised.
            if (!IsMouseCaptured) return;
            ReleaseMouseCapture();
            // For example, a press at (10, 5) and a release at (40, -15) give an offset of (30,
            // -20).
            var offset = e.GetPosition(this) - _dragStart;
            RaiseEvent(new MetroThumbContentControlDragCompletedEventArgs(offset.X, offset.Y, false));
        }

        protected override AutomationPeer OnCreateAutomationPeer() => new MetroThumbContentControlAutomationPeer(this);
    }
}
