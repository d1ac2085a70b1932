/*
 * Holds at most one open SerialPort and offers two ways to receive: Read pulls a count of bytes
 * with a timeout, or DataReceived pushes whatever has arrived when Connect was asked to subscribe.
 * Connect always closes the previous port first, and reports failure as false instead of throwing.
 * Write and Read need a successful Connect.
 */
using System;
using System.IO.Ports;
using CALLAREL.Standard.Device;

namespace CALLAREL.Model.Serial
{
    /// <summary>
    /// Opens a <see cref="SerialPort"/> with the given settings, writes, reads with a timeout and
    /// raises the received bytes as <see cref="DataReceived"/> when asked to.
    /// </summary>
    public class SerialPortControl
    {
        private SerialPort _port;

        public event EventHandler<SerialPortControlDataReceivedEventArgs> DataReceived;

        public bool Connect(string portName, int baudRate, SerialPortParity parity, int dataBits, SerialPortStopBits stopBits, bool subscribeDataReceived, int dataReceivedThreshold)
        {
            Disconnect();
            try
            {
                // The parity and stop-bit enums are cast by number, so SerialPortParity and
                // SerialPortStopBits must keep the same numeric values as Parity and StopBits.
                var port = new SerialPort(portName, baudRate, (Parity)parity, dataBits, (StopBits)stopBits);
                if (subscribeDataReceived)
                {
                    // The port raises DataReceived once at least this many bytes are buffered.
                    port.ReceivedBytesThreshold = dataReceivedThreshold;
                    port.DataReceived += OnPortDataReceived;
                }
                port.Open();
                _port = port;
                return true;
            }
            catch (Exception)
            {
                // Any failure to create or open the port returns false and leaves _port unset, so
                // a failed Connect does not keep a half-open port.
                return false;
            }
        }

        public bool Disconnect()
        {
            try
            {
                _port?.Close();
                _port = null;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            // Throws if no port is open, since _port is null then.
            _port.Write(buffer, offset, count);
        }

        /// <summary>
        /// Returns the bytes read before the timeout, which may be fewer than asked for.
        /// </summary>
        public byte[] Read(int bytesToRead, int timeOutMilliseconds)
        {
            var buffer = new byte[bytesToRead];
            int read = 0;
            // The timeout stays on the port after this call and applies to each Read call on it,
            // not to the whole loop.
            _port.ReadTimeout = timeOutMilliseconds;
            try
            {
                while (read < bytesToRead)
                {
                    // A single Read may return fewer bytes than asked, so it loops until the count
                    // is met; e.g. asking 10 when only 6 arrive before the timeout returns a
                    // 6-byte array.
                    read += _port.Read(buffer, read, bytesToRead - read);
                }
            }
            catch (TimeoutException)
            {
                Array.Resize(ref buffer, read);
            }
            return buffer;
        }

        private void OnPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // SerialPort raises this on a secondary thread, so DataReceived subscribers run there
            // too.
            var port = (SerialPort)sender;
            var data = new byte[port.BytesToRead];
            int n = port.Read(data, 0, data.Length);
            // Trims the array when fewer bytes were read than BytesToRead reported.
            if (n < data.Length) Array.Resize(ref data, n);
            DataReceived?.Invoke(this, new SerialPortControlDataReceivedEventArgs(data));
        }
    }
}
