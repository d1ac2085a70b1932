using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;

namespace JALDATIX.Wpf.UI.Controls.MetroWindow
{
    /// <summary>
    /// Event Args for <see cref="MetroWindow.Closing" />
    /// </summary>
    public class ClosingWindowEventHandlerArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets whether the window should cancel closing.
        /// </summary>
        public bool Cancelled { get; set; }
    }
    /// <summary>
    /// The <see cref="DragCompletedEventArgs" /> used in <see cref="MetroThumbContentControl.DragCompleted" />.
    /// </summary>
    public class MetroThumbContentControlDragCompletedEventArgs : DragCompletedEventArgs
    {
        /// <summary>
        /// A constructor.
        /// </summary>
        public MetroThumbContentControlDragCompletedEventArgs(double horizontalOffset, double verticalOffset, bool canceled)
          : base(horizontalOffset, verticalOffset, canceled) => this.RoutedEvent = MetroThumbContentControl.DragCompletedEvent;
    }
    /// <summary>
    /// The <see cref="DragStartedEventArgs" /> used in <see cref="MetroThumbContentControl.DragStarted" />.
    /// </summary>
    public class MetroThumbContentControlDragStartedEventArgs : DragStartedEventArgs
    {
        /// <summary>
        /// A constructor.
        /// </summary>
        public MetroThumbContentControlDragStartedEventArgs(double horizontalOffset, double verticalOffset)
          : base(horizontalOffset, verticalOffset) => this.RoutedEvent = MetroThumbContentControl.DragStartedEvent;
    }
    /// <summary>
    /// Exposes <see cref="MetroThumbContentControl" /> types to UI Automation.
    /// </summary>
    public class MetroThumbContentControlAutomationPeer : FrameworkElementAutomationPeer
    {
        /// <inheritdoc />
        public MetroThumbContentControlAutomationPeer(System.Windows.FrameworkElement owner) : base(owner)
        {
        }

        /// <inheritdoc />
        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Custom;

        /// <inheritdoc />
        protected override string GetClassNameCore() => nameof(MetroThumbContentControl);
    }
    /// <summary>
    /// An automation peer for <see cref="MetroWindow" />.
    /// </summary>
    public class MetroWindowAutomationPeer : WindowAutomationPeer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetroWindowAutomationPeer"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public MetroWindowAutomationPeer([NotNull] System.Windows.Window owner) : base(owner)
        {
        }

        /// <inheritdoc />
        protected override string GetClassNameCore() => nameof(MetroWindow);
    }
}
