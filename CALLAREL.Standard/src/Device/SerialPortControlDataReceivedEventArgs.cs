/*
 * Event arguments that pass one byte array to handlers; only the constructor sets it.
 */
using System;

namespace CALLAREL.Standard.Device
{
    public class SerialPortControlDataReceivedEventArgs : EventArgs
    {
        byte[] _data;
        public byte[] Data { get => _data; private set => _data = value; }


        public SerialPortControlDataReceivedEventArgs(byte[] data)
        {
            // The caller's array is kept, not copied, and null is stored unchecked.
            Data = data;
        }
    }
}
