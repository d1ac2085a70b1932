/*
 * Carries one Frame to handlers. The constructor stores the reference as given, without copying
 * it.
 */
using System;

namespace JALDATIX.Device.Camera
{
    public class OnFrameEventArgs : EventArgs
    {
        public Frame Frame { get; set; }

        public OnFrameEventArgs(Frame frame)
        {
            this.Frame = frame;
        }
    }
}
