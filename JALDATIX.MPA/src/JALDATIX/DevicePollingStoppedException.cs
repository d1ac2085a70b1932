/*
 * An exception that ends device polling and records whether the device was still connected at that
 * point; a polling loop that catches it cancels itself and reports it as a critical error.
 */
using System;

namespace JALDATIX
{
    public class DevicePollingStoppedException : Exception
    {
        bool _isDeviceAvailable;

        public bool IsDeviceAvailable
        {
            get
            {
                return _isDeviceAvailable;
            }
            set
            {
                _isDeviceAvailable = value;
            }
        }

        public DevicePollingStoppedException(string message, Exception inner, bool isDeviceConnected) : base(message, inner)
        {
            IsDeviceAvailable = isDeviceConnected;
        }
    }
}
