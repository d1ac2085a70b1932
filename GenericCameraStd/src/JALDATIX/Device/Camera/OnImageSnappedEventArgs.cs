/*
 * Carries one Frame to handlers. Frame.DeepCopy gives a copy with its own pixel array.
 */
using System;

namespace JALDATIX.Device.Camera
{
    public class OnImageSnappedEventArgs : EventArgs
    {
        public Frame Frame { get; set; }

        public OnImageSnappedEventArgs(Frame frame)
        {
            this.Frame = frame;
        }
    }
}
