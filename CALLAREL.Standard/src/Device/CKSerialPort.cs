/*
 * Wraps a SerialPortControl with connection settings fixed at construction, and forwards connect,
 * disconnect, write and timed read calls to it. The settings are only stored by the constructor
 * and are first used when Connect passes them to the control. Data-received notifications from the
 * control come in through a handler wired in the constructor and are raised again with this object
 * as the sender. IsConnected changes only when the control reports success.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using CALLAREL.Model.Serial;

namespace CALLAREL.Standard.Device
{
    public class CKSerialPort
    {
        /// <summary>
        /// Created and subscribed to in the constructor, so notifications flow from the first
        /// Connect onward.
        /// </summary>
        private SerialPortControl _spControl;

        private string portName;
        private int baudRate;
        private SerialPortParity parity;
        private int dataBits;
        private SerialPortStopBits stopBits;


        private EventHandler<SerialPortControlDataReceivedEventArgs> _eventDataReceived;
        public event EventHandler<SerialPortControlDataReceivedEventArgs> DataReceived
        {
            // Lock-free subscribe: CompareExchange stores the combined delegate only if the field
            // still holds the snapshot; if another thread changed it meanwhile, the loop retries
            // with the newer value so no subscriber is lost.
            add
            {
                EventHandler<SerialPortControlDataReceivedEventArgs> handler = _eventDataReceived;
                EventHandler<SerialPortControlDataReceivedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<SerialPortControlDataReceivedEventArgs> newHandler = (EventHandler<SerialPortControlDataReceivedEventArgs>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _eventDataReceived, newHandler, comparand);
                }
                while (handler != comparand);
            }
            // Same compare-exchange retry as add, using Delegate.Remove.
            remove
            {
                EventHandler<SerialPortControlDataReceivedEventArgs> handler = _eventDataReceived;
                EventHandler<SerialPortControlDataReceivedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<SerialPortControlDataReceivedEventArgs> newHandler = (EventHandler<SerialPortControlDataReceivedEventArgs>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _eventDataReceived, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// A failed Connect or Disconnect leaves the previous value in place.
        /// </summary>
        private bool _isConnected;
        public bool IsConnected
        {
            get { return _isConnected; }
            private set { _isConnected = value; }
        }


        /// <summary>
        /// Only stores the settings; the port is not opened until Connect.
        /// </summary>
        public CKSerialPort(string portName, int baudRate, SerialPortParity parity, int dataBits, SerialPortStopBits stopBits)
        {
            _spControl = new SerialPortControl();
            _spControl.DataReceived += _spControl_DataReceived;
            this.portName = portName;
            this.baudRate = baudRate;
            this.parity = parity;
            this.dataBits = dataBits;
            this.stopBits = stopBits;
        }

        private void _spControl_DataReceived(object sender, SerialPortControlDataReceivedEventArgs e)
        {
            OnDataReceived(e);
        }

        /// <summary>
        /// The flag and threshold go to the control unchanged.
        /// </summary>
        public bool Connect(bool subscribeDataReceived=false, int dataReceivedThreshold=1)
        {
            bool success = _spControl.Connect(portName, baudRate, parity, dataBits, stopBits, subscribeDataReceived, dataReceivedThreshold);
            if (success)
            {
                IsConnected = true;
            }
            return success;
        }

        public bool Disconnect()
        {
            bool success =_spControl.Disconnect();
            if (success)
            {
                IsConnected = false;
            }
            return success;
        }

        /// <summary>
        /// Wraps the single byte in a one-element array; offset and count are applied to that
        /// array.
        /// </summary>
        public void Write(byte buffer, int offset, int count)
        {
            Write(new byte[] { buffer }, offset, count);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            _spControl.Write(buffer, offset, count);
        }

        public byte[] Read(int bytesToRead, int timeOutMilliseconds=500)
        {
            return _spControl.Read(bytesToRead, timeOutMilliseconds);
        }

        /// <summary>
        /// The null-conditional call on the field means raising with no subscribers does nothing.
        /// </summary>
        private void OnDataReceived(SerialPortControlDataReceivedEventArgs e)
        {
            _eventDataReceived?.Invoke(this, e);
        }
    }


}
