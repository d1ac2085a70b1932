/*
 * Wraps an ImagingTcpClient as a GenericCamera for one camera type and turns the client's
 * callbacks into the camera events. Hook subscribes to connection-state, button and JPEG-frame
 * callbacks in the constructor; a raw-frame callback is attached only when a snap is requested.
 * Public commands start async client calls without waiting; the Observe helper reports any failure
 * through UnhandledExceptionEvent. The file also declares a measurement event-args type and an
 * image-not-available exception.
 */
using JALDATIX.Device.Camera;
using JALDATIX.IP.FastImage;
using CALLAREL.Standard.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CALLAREL.Standard.Device
{
    public sealed class ImagingTcpCamera : GenericCamera
    {
        /// <summary>
        /// All commands go to this client; if it is null, Hook attaches nothing and every command's
        /// task faults with a NullReferenceException, which Observe then reports.
        /// </summary>
        private readonly ImagingTcpClient mTcpClient;
        /// <summary>
        /// Chooses which client callbacks are hooked and is passed to the start, stop and capture
        /// calls.
        /// </summary>
        private readonly ImgCamType mCameraType;
        /// <summary>
        /// Backing delegates for the overridden events; each stays null until a handler is added,
        /// so every raise uses ?.Invoke.
        /// </summary>
        private OnFrameEventHandler mFrameEvent;
        private OnImageSnappedEventHandler mImageSnappedEvent;
        private EventHandler<EventArgs> mButtonPressedEvent;
        private EventHandler<UnhandledExceptionEventArgs> mUnhandledExceptionEvent;
        private EventHandler mEventDeviceRemove;
        private EventHandler mEventDeviceReconnect;

        public override event OnFrameEventHandler FrameEvent
        {
            add { mFrameEvent = (OnFrameEventHandler)Delegate.Combine(mFrameEvent, value); }
            remove { mFrameEvent = (OnFrameEventHandler)Delegate.Remove(mFrameEvent, value); }
        }

        public override event OnImageSnappedEventHandler ImageSnappedEvent
        {
            add { mImageSnappedEvent = (OnImageSnappedEventHandler)Delegate.Combine(mImageSnappedEvent, value); }
            remove { mImageSnappedEvent = (OnImageSnappedEventHandler)Delegate.Remove(mImageSnappedEvent, value); }
        }

        public override event EventHandler<EventArgs> ButtonPressedEvent
        {
            add { mButtonPressedEvent = (EventHandler<EventArgs>)Delegate.Combine(mButtonPressedEvent, value); }
            remove { mButtonPressedEvent = (EventHandler<EventArgs>)Delegate.Remove(mButtonPressedEvent, value); }
        }

        public override event EventHandler<UnhandledExceptionEventArgs> UnhandledExceptionEvent
        {
            add { mUnhandledExceptionEvent = (EventHandler<UnhandledExceptionEventArgs>)Delegate.Combine(mUnhandledExceptionEvent, value); }
            remove { mUnhandledExceptionEvent = (EventHandler<UnhandledExceptionEventArgs>)Delegate.Remove(mUnhandledExceptionEvent, value); }
        }

        public override event EventHandler EventDeviceRemove
        {
            add { mEventDeviceRemove = (EventHandler)Delegate.Combine(mEventDeviceRemove, value); }
            remove { mEventDeviceRemove = (EventHandler)Delegate.Remove(mEventDeviceRemove, value); }
        }

        public override event EventHandler EventDeviceReconnect
        {
            add { mEventDeviceReconnect = (EventHandler)Delegate.Combine(mEventDeviceReconnect, value); }
            remove { mEventDeviceReconnect = (EventHandler)Delegate.Remove(mEventDeviceReconnect, value); }
        }

        /// <summary>
        /// Tells callers of the base class that pixel-clock optimisation is not offered by this
        /// camera.
        /// </summary>
        public override bool FindOptimalPixelClock_Supported => false;

        public ImgCamType CameraType => mCameraType;

        /// <summary>
        /// Subscriptions are made at construction, so events can fire as soon as the client sees
        /// activity for this type.
        /// </summary>
        public ImagingTcpCamera(ImagingTcpClient tcpClient, ImgCamType type)
        {
            mTcpClient = tcpClient;
            mCameraType = type;
            Hook();
        }

        private void Hook()
        {
            if (mTcpClient != null)
            {
                mTcpClient.ConnectionStateChanged += OnConnectionStateChanged;
                // A type other than Visioscope or Visiopor gets only connection-state events; no
                // frames or button presses reach it.
                if (mCameraType == ImgCamType.Visioscope)
                {
                    mTcpClient.VisioscopeButtonPressed += OnButtonPressed;
                    mTcpClient.VisioscopeJpegFrameReceived += OnJpegFrameReceived;
                }
                else if (mCameraType == ImgCamType.Visiopor)
                {
                    mTcpClient.VisioporButtonPressed += OnButtonPressed;
                    mTcpClient.VisioporJpegFrameReceived += OnJpegFrameReceived;
                }
            }
        }

        /// <summary>
        /// A loss of connection raises EventDeviceRemove; a reconnect raises
        /// EventDeviceReconnect.
        /// </summary>
        private void OnConnectionStateChanged(bool connected)
        {
            if (!connected)
            {
                mEventDeviceRemove?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                mEventDeviceReconnect?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnButtonPressed()
        {
            mButtonPressedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Live JPEG frames go to FrameEvent; snapped raw frames go to ImageSnappedEvent instead.
        /// </summary>
        private void OnJpegFrameReceived(Frame frame)
        {
            mFrameEvent?.Invoke(new OnFrameEventArgs(frame));
        }

        public override void StartLive()
        {
            // The returned task is not awaited, so this returns before live view has started and
            // any exception from the client is reported through UnhandledExceptionEvent; the
            // same holds for the other wrappers below.
            Observe(StartLiveAsync());
        }

        public override void StartStandby()
        {
            // Standby is carried out by stopping the live stream for this camera type.
            Observe(StopLiveAsync());
        }

        public override void StartSnapImage()
        {
            Observe(CaptureRawAsync());
        }

        public override void Close()
        {
            // Disconnects the client itself rather than only unhooking this camera's handlers.
            Observe(DisconnectAsync());
        }

        public void SetBlueMode()
        {
            Observe(SetBlueModeAsync());
        }

        public void SetRedMode()
        {
            Observe(SetRedModeAsync());
        }

        private void Observe(Task task)
        {
            // The continuation runs only for a faulted task, so success and cancellation report
            // nothing; t.Exception is the AggregateException that wraps the client's error, and
            // false marks it as non-terminating.
            task.ContinueWith(t => mUnhandledExceptionEvent?.Invoke(this, new UnhandledExceptionEventArgs(t.Exception, false)),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        private async Task StartLiveAsync()
        {
            // With CancellationToken.None these client calls cannot be cancelled from this class.
            await mTcpClient.StartLiveAsync(mCameraType, CancellationToken.None);
        }

        private async Task StopLiveAsync()
        {
            await mTcpClient.StopLiveAsync(mCameraType, CancellationToken.None);
        }

        private async Task DisconnectAsync()
        {
            await mTcpClient.DisconnectAsync();
        }

        private async Task SetBlueModeAsync()
        {
            await mTcpClient.SetBlueModeAsync(CancellationToken.None);
        }

        private async Task SetRedModeAsync()
        {
            await mTcpClient.SetRedModeAsync(CancellationToken.None);
        }

        private async Task CaptureRawAsync()
        {
            if (mCameraType == ImgCamType.Visioscope)
            {
                // Removing before adding keeps exactly one subscription across repeated snaps:
                // three calls still give one ImageSnappedEvent per raw frame. The handler stays
                // attached afterwards, so later raw frames for this type also raise
                // ImageSnappedEvent.
                mTcpClient.VisioscopeRawFrameReceived -= OnRawFrameReceived;
                mTcpClient.VisioscopeRawFrameReceived += OnRawFrameReceived;
            }
            else if (mCameraType == ImgCamType.Visiopor)
            {
                mTcpClient.VisioporRawFrameReceived -= OnRawFrameReceived;
                mTcpClient.VisioporRawFrameReceived += OnRawFrameReceived;
            }
            // The snapped image comes in through OnRawFrameReceived, not through the task's
            // result; the handler is subscribed first so it is in place before the capture request
            // is sent.
            await mTcpClient.CaptureRawAsync(mCameraType, CancellationToken.None);
        }

        private void OnRawFrameReceived(Frame frame)
        {
            mImageSnappedEvent?.Invoke(new OnImageSnappedEventArgs(frame));
        }
    }

    /// <summary>
    /// Carries a single measured value; nothing in this class limits its range or unit.
    /// </summary>
    public class MDSMeasurementEventArgs : EventArgs
    {
        private double mValue;
        /// <summary>
        /// Only code inside the same assembly can replace the value after construction.
        /// </summary>
        public double Value { get => mValue; internal set => mValue = value; }

        public MDSMeasurementEventArgs(double value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Has only the parameterless constructor, so it carries the base Exception message and no
    /// inner exception.
    /// </summary>
    public class ImageNotAvailableException : Exception
    {
        public ImageNotAvailableException() : base() { }
    }
}
