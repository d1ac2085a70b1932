/*
 * Talks to the device over one serial port in request and answer fashion, while also taking
 * measurement frames the device sends on its own. Connect probes the ports with Identify, and
 * GetImageAsync then sends Image through Request, which stores the awaited command and a
 * completion source and blocks until the receive handler completes it or the timeout passes.
 * Incoming bytes pile up in one buffer under a lock; TryTakeFrame cuts complete frames off it and
 * HandleFrame either completes the pending request or raises the matching measurement event. Only
 * one request can be pending, since each Request replaces the stored command and completion
 * source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using JALDATIX.IP.Extensions;

namespace CALLAREL.Standard.Device
{
    /// <summary>
    /// The older MDS measurement device on a serial port. The frame format is this project's
    /// choice: [0x02][command u8][length u16 LE][payload][XOR of command, length and payload].
    /// Identify answers the ASCII serial number, Image answers width u16, height u16 and 24-bit BGR
    /// rows, and the device pushes each measurement as a double (8 bytes LE).
    /// </summary>
    public class MDSDevice
    {
        private const byte Stx = 0x02;
        private const byte IdentifyCommand = 0x01;
        private const byte ImageCommand = 0x02;
        private const byte MoistureCommand = 0x10;
        private const byte ElasticityCommand = 0x11;
        private const byte PigmentationCommand = 0x12;
        private const byte OilCommand = 0x13;
        private const int BaudRate = 921600;
        private const int IdentifyTimeoutMs = 500;
        /// <summary>
        /// Far longer than the Identify timeout, because an image answer carries width times height
        /// times three bytes.
        /// </summary>
        private const int ImageTimeoutMs = 20000;

        /// <summary>
        /// Bytes not yet parsed into frames; a frame can arrive split over several receive calls,
        /// so leftovers stay here until the rest comes.
        /// </summary>
        private readonly List<byte> received = new List<byte>();
        private CKSerialPort? port;
        /// <summary>
        /// Together with pendingAnswer this marks the single request awaiting its answer;
        /// pendingAnswer is cleared once an answer arrives.
        /// </summary>
        private byte pendingCommand;
        private TaskCompletionSource<byte[]>? pendingAnswer;

        public event EventHandler<MDSMeasurementEventArgs>? ElasticityMeasurement;
        public event EventHandler<MDSMeasurementEventArgs>? MoistureMeasurement;
        public event EventHandler<MDSMeasurementEventArgs>? PigmentationMeasurement;
        public event EventHandler<MDSMeasurementEventArgs>? OilMeasurement;

        public bool IsConnected { get; private set; }

        public string? SerialNumber { get; private set; }

        /// <summary>
        /// Tries each serial port and keeps the first one that answers Identify.
        /// </summary>
        public void Connect()
        {
            foreach (var portName in SerialPort.GetPortNames())
            {
                var candidate = new CKSerialPort(portName, BaudRate, SerialPortParity.None, 8, SerialPortStopBits.One);
                // Subscribed before opening so no answer byte can slip past; removed again on each
                // failure so a dropped candidate stops feeding the shared buffer.
                candidate.DataReceived += OnDataReceived;
                if (!candidate.Connect(true))
                {
                    candidate.DataReceived -= OnDataReceived;
                    continue;
                }
                // Set before Request, which writes through port.
                port = candidate;
                var answer = Request(IdentifyCommand, IdentifyTimeoutMs);
                if (answer != null)
                {
                    SerialNumber = Encoding.ASCII.GetString(answer);
                    IsConnected = true;
                    return;
                }
                // No Identify answer within the timeout: the port is closed and the loop tries the
                // next one; if none answers, IsConnected stays false and port stays null.
                candidate.DataReceived -= OnDataReceived;
                candidate.Disconnect();
                port = null;
            }
        }

        /// <summary>
        /// Reads the current camera image of the device.
        /// </summary>
        /// <exception cref="ImageNotAvailableException">No complete image was answered.</exception>
        public async Task<Bitmap> GetImageAsync()
        {
            // Request blocks for up to the timeout, so it runs on a pool thread instead of the
            // caller's.
            var answer = await Task.Run(() => Request(ImageCommand, ImageTimeoutMs));
            if (answer == null || answer.Length < 4)
            {
                throw new ImageNotAvailableException();
            }
            int width = BitConverter.ToUInt16(answer, 0);
            int height = BitConverter.ToUInt16(answer, 2);
            // Checks that the full pixel data arrived, e.g. 640 by 480 needs 4 + 921600 bytes.
            if (answer.Length < 4 + width * height * 3)
            {
                throw new ImageNotAvailableException();
            }
            // The first four bytes are the size header, so the pixel rows start after them.
            return answer.Skip(4).ToArray().ToBitmap(width, height, PixelFormat.Format24bppRgb);
        }

        private byte[]? Request(byte command, int timeoutMs)
        {
            var answer = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            pendingCommand = command;
            pendingAnswer = answer;
            // Requests carry no payload, so the checksum is command XOR 0 XOR 0, which is the
            // command itself; Identify becomes 02 01 00 00 01.
            var frame = new byte[] { Stx, command, 0, 0, command };
            port!.Write(frame, 0, frame.Length);
            // Returns null on timeout; the caller treats null as no answer.
            return answer.Task.Wait(timeoutMs) ? answer.Task.Result : null;
        }

        private void OnDataReceived(object? sender, SerialPortControlDataReceivedEventArgs e)
        {
            // The lock keeps bytes from separate receive calls from being appended and parsed at
            // the same time; the handlers and events below run while it is held.
            lock (received)
            {
                received.AddRange(e.Data);
                while (TryTakeFrame(out byte command, out byte[] payload))
                {
                    HandleFrame(command, payload);
                }
            }
        }

        /// <summary>
        /// Takes the next complete frame off the buffer; bytes before a start byte and frames with
        /// a wrong checksum are dropped.
        /// </summary>
        private bool TryTakeFrame(out byte command, out byte[] payload)
        {
            command = 0;
            payload = Array.Empty<byte>();
            while (received.Count > 0)
            {
                // Skips noise until a start byte, since a frame can only begin there.
                if (received[0] != Stx)
                {
                    received.RemoveAt(0);
                    continue;
                }
                if (received.Count < 5)
                {
                    return false;
                }
                // Little-endian length, e.g. bytes 10 01 give 0x0110 = 272, so the frame needs 277
                // bytes in the buffer before it is read.
                int length = received[2] | (received[3] << 8);
                if (received.Count < 5 + length)
                {
                    return false;
                }
                byte checksum = 0;
                // XOR over command, both length bytes and the payload, leaving out the start byte
                // and the checksum itself.
                for (int i = 1; i < 4 + length; i++)
                {
                    checksum ^= received[i];
                }
                // Only the start byte is dropped, so a real frame that begins inside the bad bytes
                // can still be found on the next pass.
                if (checksum != received[4 + length])
                {
                    received.RemoveAt(0);
                    continue;
                }
                command = received[1];
                payload = received.GetRange(4, length).ToArray();
                received.RemoveRange(0, 5 + length);
                return true;
            }
            return false;
        }

        private void HandleFrame(byte command, byte[] payload)
        {
            // An answer to the pending request wins over the measurement events; any other frame,
            // or one arriving with nothing pending, is checked as a measurement.
            if (command == pendingCommand && pendingAnswer != null)
            {
                pendingAnswer.TrySetResult(payload);
                pendingAnswer = null;
                return;
            }
            var handler = command switch
            {
                MoistureCommand => MoistureMeasurement,
                ElasticityCommand => ElasticityMeasurement,
                PigmentationCommand => PigmentationMeasurement,
                OilCommand => OilMeasurement,
                _ => null
            };
            // Measurement frames whose payload is not exactly one double, and unknown commands,
            // are dropped without notice.
            if (handler != null && payload.Length == 8)
            {
                handler(this, new MDSMeasurementEventArgs(BitConverter.ToDouble(payload, 0)));
            }
        }
    }
}
