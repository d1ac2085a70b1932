/*
 * Event data carrying one webcam frame bitmap, which stays settable after construction.
 */
using System;
using System.Drawing;

namespace JALDATIX.IP.Webcam
{
    public class WebcamEventArgs : EventArgs
    {
        public Bitmap Frame { get; set; }

        public WebcamEventArgs(Bitmap frame)
        {
            this.Frame = frame;
        }
    }
}
