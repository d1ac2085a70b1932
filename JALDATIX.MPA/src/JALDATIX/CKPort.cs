/*
 * Drives a link to a target device either through the FTD2XX driver, found by its serial number,
 * or through a named System.IO.Ports serial port. The constructor picks the mode once and stores
 * it in uart_mode. Every public method branches on that mode and touches only the object the mode
 * created; the other field stays null. The expected order is Open, then any number of DoCommand or
 * DoCommandWithTimeOut calls, then Close. In serial mode off a Raspberry Pi, Open sends
 * break-prefixed ASCII strings to learn the device kind, and Close later uses that kind. On a Pi,
 * two GPIO pins take the place of that handshake and of DTR.
 */
using FTD2XX_NET;
using System;
using System.Device.Gpio;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace JALDATIX
{
    public class CKPort
    {
        private SerialPort CKSerialPort;
        private FTDI MyFtdiDevice;
        /// <summary>
        /// Latency timer in milliseconds, passed to SetLatency after each FTDI buffer clear.
        /// </summary>
        private const int latency = 2;
        private FTDI.FT_STATUS ftStatus;
        /// <summary>
        /// Null until Open reads a device name containing BRIDGE (false) or CMskoil (true). Close
        /// sends an exit string only when this is not null.
        /// </summary>
        private bool? bPortNeedsSwap;
        /// <summary>
        /// Set when the last command read fewer bytes than expected. Commands whose first byte is
        /// 0xA0 return quietly in that case; all others throw.
        /// </summary>
        private bool _isLastCommandTimedOut;
        private bool uart_mode;
        private string CM_sn_string;

        public bool isLastCommandTimedOut
        {
            get => _isLastCommandTimedOut;
            private set => _isLastCommandTimedOut = value;
        }

        public bool IsOpened
        {
            get
            {
                // Only the port object of the active mode exists, so only that one is queried.
                if (!uart_mode) return CKSerialPort.IsOpen;
                else return MyFtdiDevice.IsOpen;
            }
        }

        internal bool IsFtdiMode
        {
            get => uart_mode;
            private set => uart_mode = value;
        }

        internal string GetSerialNumber
        {
            get => CM_sn_string;
            private set => CM_sn_string = value;
        }

        /*-------------------- constructors --------------------*/

        public CKPort(string comPort)
        {
            CKSerialPort = new SerialPort(comPort);
        }

        /// <summary>
        /// When useFTDI is true, comPort is used as the FTDI serial number for OpenBySerialNumber
        /// instead of as a port name.
        /// </summary>
        public CKPort(string comPort, bool useFTDI = false)
        {
            uart_mode = useFTDI;
            if (useFTDI)
            {
                MyFtdiDevice = new FTDI();
                CM_sn_string = comPort;
            }
            else CKSerialPort = new SerialPort(comPort);

        }


        /*-------------------- public functions --------------------*/

        public void Open()
        {
            if (uart_mode)
            {
                try
                {
                    ftStatus = MyFtdiDevice.OpenBySerialNumber(CM_sn_string);

                    if (ftStatus == FTDI.FT_STATUS.FT_DEVICE_NOT_OPENED)
                    { throw new Exception("Failed at FTDI.OpenBySerialNumber"); }
                    if (ftStatus == FTDI.FT_STATUS.FT_DEVICE_NOT_FOUND)
                    { throw new Exception("FTDI Device not found by OpenBySerialNumber"); }

                    // The FTDI link runs at 9600 baud with 8 data bits; the two zeros select one
                    // stop bit and no parity.
                    ftStatus = MyFtdiDevice.SetBaudRate(9600);
                    if (ftStatus != FTDI.FT_STATUS.FT_OK)
                    { throw new Exception("Failed at FTDI.SetBaudRate with " + ftStatus.ToString() + "."); }
                    ftStatus = MyFtdiDevice.SetDataCharacteristics(8, 0, 0);
                    if (ftStatus != FTDI.FT_STATUS.FT_OK)
                    { throw new Exception("Failed at FTDI.SetDataCharacteristics with " + ftStatus.ToString() + "."); }

                    // This 1000 ms read timeout governs the FTDI Read in DoCommandWithTimeOut,
                    // whose timeOut_ms argument has no effect in this mode. The write timeout is
                    // 0.
                    ftStatus = MyFtdiDevice.SetTimeouts(1000, 0);
                    if (ftStatus != FTDI.FT_STATUS.FT_OK)
                    { throw new Exception("Failed at FTDI.SetTimeouts with " + ftStatus.ToString() + "."); }

                    // DTR is raised and the code waits 500 ms before any command is sent; Close
                    // lowers DTR again.
                    MyFtdiDevice.SetDTR(true);
                    Thread.Sleep(500);

                    if (ftStatus != FTDI.FT_STATUS.FT_OK)
                    { throw new Exception("Failed at FTDI.SetBreakOff with " + ftStatus.ToString() + "."); }
                }
                catch { throw; }
            }
            else
            {
                try
                {
                    CKSerialPort.Open();
                    // On a Pi the GPIO writes below replace this name query and the mode string.
                    if (!PlatformDetector.IsRaspberryPi())
                    {
                        string name = CKSerial_Query_DeviceName();

                        // A name containing neither string leaves bPortNeedsSwap null. Then no
                        // mode string is sent here, and Close sends no exit string.
                        if (name.Contains("BRIDGE")) { bPortNeedsSwap = false; }
                        else if (name.Contains("CMskoil")) { bPortNeedsSwap = true; }

                        if (bPortNeedsSwap == true) { CKSerial_QAState("ENTER_MPA_MODE", true); }
                        else if (bPortNeedsSwap == false) { CKSerial_QAState("ENTER_MPA_MODE", true); }
                    }
                }
                catch { throw; }

                if (PlatformDetector.IsRaspberryPi())
                {
                    using (var gpio = new GpioController())
                    {
                        // The pins use logical numbering. Pin 16 low with pin 17 high is the state
                        // held while the port is open; Close sets both high.
                        gpio.OpenPin(16, PinMode.Output); // DIO0
                        gpio.OpenPin(17, PinMode.Output); // DIO1

                        gpio.Write(16, PinValue.Low);
                        gpio.Write(17, PinValue.High);

                        gpio.ClosePin(16);
                        gpio.ClosePin(17);
                    }
                }
                else
                {
                    // DTR is raised again here because CKSerial_QAState lowers it whenever it
                    // sends a mode string.
                    CKSerialPort.DtrEnable = true;
                }
                // Settle delay before the first command.
                Thread.Sleep(500);
            }
        }

        public void Close()
        {
            if (uart_mode)
            {
                try
                {
                    MyFtdiDevice.SetDTR(false);
                    MyFtdiDevice.Close();
                }
                catch
                { throw; }
            }
            else
            {
                try
                {
                    if (PlatformDetector.IsRaspberryPi())
                    {
                        using (var gpio = new GpioController())
                        {
                            gpio.OpenPin(16, PinMode.Output); // DIO0
                            gpio.OpenPin(17, PinMode.Output); // DIO1

                            gpio.Write(16, PinValue.High);
                            gpio.Write(17, PinValue.High);

                            gpio.ClosePin(16);
                            gpio.ClosePin(17);
                        }
                    }
                    else
                    {
                        if (bPortNeedsSwap == true)
                        {
                            // Which exit string is sent, and whether a break comes before it,
                            // depends on the device kind learned in Open.
                            CKSerial_QAState("EXIT_MPA_MODE", true);
                        }
                        else if (bPortNeedsSwap == false)
                        {
                            CKSerial_QAState("EXIT_MPA_NORMAL_MODE", false);
                        }
                        CKSerialPort.DtrEnable = false;
                    }
                    CKSerialPort.Close();
                }
                catch
                { throw; }
            }
        }

        public virtual byte[] DoCommandWithTimeOut(int ExpectedReadBytesCount, int timeOut_ms, params byte[] cmdBuffer)
        {
            // Clearing first drops stale bytes, so the fixed-length read below lines up with the
            // reply to this command alone.
            this.ClearBuffers();
            isLastCommandTimedOut = false;
            Thread.Sleep(2);

            if (uart_mode)
            {
                uint bytesWritten = 0;
                ftStatus = MyFtdiDevice.Write(cmdBuffer, cmdBuffer.Length, ref bytesWritten);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                { throw new Exception("Failed to Write to Serial Port with " + ftStatus.ToString() + "."); }

                var ResponseBuffer = new byte[ExpectedReadBytesCount];
                uint bytesRead = 0;
                // Reads up to ExpectedReadBytesCount bytes within the 1000 ms driver timeout set
                // in Open.
                ftStatus = MyFtdiDevice.Read(ResponseBuffer, (uint)ExpectedReadBytesCount, ref bytesRead);

                if (bytesRead < ExpectedReadBytesCount)
                {
                    isLastCommandTimedOut = true;
                    // A command starting with 0xA0 accepts a short reply, and unfilled positions
                    // stay 0. For example, 3 of 8 bytes received leaves positions 3 to 7 at 0.
                    if (cmdBuffer[0] != 0xA0)
                    {
                        throw new Exception("COM port does not respond. Is the target device connected and correct Port is selected? ");
                    }
                }

                return ResponseBuffer;
            }
            else
            {
                // On a serial port the timeout applies to each ReadByte call, not to the whole
                // reply.
                CKSerialPort.ReadTimeout = timeOut_ms;

                CKSerialPort.Write(cmdBuffer, 0, cmdBuffer.Length);
                int j = 0;
                byte[] ResponseBuffer = new byte[ExpectedReadBytesCount];

                // One byte is read per pass, and j counts the bytes stored so far.
                do
                {
                    try
                    {
                        // this will fail when ExpectedReadBytesCount is larger than the responce size
                        int val = CKSerialPort.ReadByte();
                        ResponseBuffer[j] = (byte)val;
                    }
                    catch (TimeoutException ex)
                    {
                        // After a timeout the buffers are cleared so late bytes cannot shift the
                        // next reply. A 0xA0 command then breaks out and returns the bytes read so
                        // far, with the rest left at 0.
                        isLastCommandTimedOut = true;
                        this.ClearBuffers();
                        if (cmdBuffer[0] != 0xA0)
                        {
                            throw new Exception("Timeout while reading from COM port.", ex);
                        }
                        break;
                    }
                    catch (Exception ex) { throw new Exception("Failed to read from COM port.", ex); }

                } while (++j < ExpectedReadBytesCount);

                return ResponseBuffer;
            }

        }

        /// <summary>
        /// Uses a 2000 ms per-byte read timeout on a serial port. In FTDI mode the driver timeout
        /// set in Open applies instead.
        /// </summary>
        public virtual byte[] DoCommand(int ExpectedReadBytesCount, params byte[] cmdBuffer)
        {
            return DoCommandWithTimeOut(ExpectedReadBytesCount, 2000, cmdBuffer);
        }

        public void ClearBuffers()
        {
            // The stop and restart loops retry until the driver reports FT_OK, and throw on a
            // device error.
            if (uart_mode)
            {
                // Stop in/out data transfer tasks
                do { ftStatus = MyFtdiDevice.StopInTask(); }
                while (ftStatus != FTDI.FT_STATUS.FT_OK && !IsFtdiDeviceError(ftStatus));
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                { throw new Exception("Failed at FTDI.StopInTask with " + ftStatus.ToString() + "."); }

                // Purge both Rx and Tx buffers
                ftStatus = MyFtdiDevice.Purge(FTDI.FT_PURGE.FT_PURGE_TX | FTDI.FT_PURGE.FT_PURGE_RX);

                // Restart in/out data transfer tasks
                do { ftStatus = MyFtdiDevice.RestartInTask(); }
                while (ftStatus != FTDI.FT_STATUS.FT_OK && !IsFtdiDeviceError(ftStatus));
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                { throw new Exception("Failed at FTDI.RestartInTask with " + ftStatus.ToString() + "."); }
                // Latency is applied again after every clear, so each FTDI command starts with the
                // 2 ms setting.
                MyFtdiDevice.SetLatency(latency);
            }
            else
            {
                // Both directions are discarded, and the stream is flushed, before the next write.
                CKSerialPort.DiscardInBuffer();
                CKSerialPort.DiscardOutBuffer();
                CKSerialPort.BaseStream.Flush();
            }
        }

        public byte[] ReadExisting()
        {
            if (uart_mode)
            {
                uint bytesAvailable = 0;
                ftStatus = MyFtdiDevice.GetRxBytesAvailable(ref bytesAvailable);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                { throw new Exception("Failed to GetRxBytesAvailable Serial Port with " + ftStatus.ToString() + "."); }

                // The buffer is sized from the count taken before this wait, so bytes that arrive
                // during it are not read here. They remain queued for a later read or clear.
                Thread.Sleep(10);

                byte[] readBuffer = new byte[bytesAvailable];
                uint readSize = 0;
                ftStatus = MyFtdiDevice.Read(readBuffer, bytesAvailable, ref readSize);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                { throw new Exception("Failed to read from Serial Port with " + ftStatus.ToString() + "."); }

                return readBuffer;
            }
            else
            {
                // Sized to the bytes queued at the moment of the call; an empty queue gives an
                // empty array.
                byte[] readBuffer = new byte[CKSerialPort.BytesToRead];
                CKSerialPort.Read(readBuffer, 0, readBuffer.Length);
                return readBuffer;
            }
        }

        /*-------------------- private functions --------------------*/

        private static bool IsFtdiDeviceError(FTDI.FT_STATUS status)
        {
            // These four statuses end the retry loops in ClearBuffers, which then throw. Any other
            // status that is not FT_OK is retried.
            return status == FTDI.FT_STATUS.FT_DEVICE_NOT_FOUND
                || status == FTDI.FT_STATUS.FT_DEVICE_NOT_OPENED
                || status == FTDI.FT_STATUS.FT_INVALID_HANDLE
                || status == FTDI.FT_STATUS.FT_IO_ERROR;
        }

        /// <summary>
        /// Writes an ASCII mode string straight to the base stream. With BReset true it first
        /// pulses a 5 ms break; otherwise it only makes sure the break is off. It does nothing when
        /// the port is missing or closed.
        /// </summary>
        private void CKSerial_QAState(string s = "ENTER_MPA_MODE", bool BReset = true)
        {
            // no serial port initialized
            if (this.CKSerialPort == null || !this.CKSerialPort.IsOpen)
            {
                return;
            }
            try
            {
                ASCIIEncoding en = new ASCIIEncoding();

                if (BReset)
                {
                    this.CKSerialPort.BreakState = true;
                    Thread.Sleep(5);
                    this.CKSerialPort.BreakState = false;
                }
                else
                {
                    this.CKSerialPort.BreakState = false;
                }
                // DTR is always left low after a mode string, which is why Open raises it again on
                // the non-Pi path.
                if (this.CKSerialPort.DtrEnable)
                {
                    this.CKSerialPort.DtrEnable = false;
                }

                byte[] MyBuffer = en.GetBytes(s);
                this.CKSerialPort.BaseStream.Write(MyBuffer, 0, MyBuffer.Count());
            }
            catch (Exception ex) { throw new Exception("CKSerial_Port error: " + CKSerialPort.PortName + " ", ex); }
        }

        /// <summary>
        /// Pulses a break, clears buffers and sends ENTER_QA_MODE. It then raises DTR and waits 500
        /// ms if DTR was low, and returns whatever text has arrived. It returns null when the port
        /// is not open.
        /// </summary>
        private string CKSerial_Query_DeviceName()
        {
            int count = 0;

            // no initialized
            if (this.CKSerialPort == null || !this.CKSerialPort.IsOpen)
            {
                return null;
            }

            try
            {
                ASCIIEncoding en = new ASCIIEncoding();
                string Receivestring;

                do
                {
                    this.CKSerialPort.BreakState = true;
                    Thread.Sleep(5);
                    this.CKSerialPort.BreakState = false;
                    this.ClearBuffers();

                    byte[] MyBuffer = en.GetBytes("ENTER_QA_MODE");
                    this.CKSerialPort.BaseStream.Write(MyBuffer, 0, MyBuffer.Count());

                    if (!this.CKSerialPort.DtrEnable)
                    {
                        this.CKSerialPort.DtrEnable = true;
                        Thread.Sleep(500);
                    }

                    // Only bytes already queued are read, so the reply must arrive within the 500
                    // ms wait above.
                    byte[] buffer = new byte[this.CKSerialPort.BytesToRead];
                    // Mono's SerialPort blocks on a read of zero bytes, where .NET returns at once.
                    if (buffer.Length > 0) this.CKSerialPort.Read(buffer, 0, buffer.Length);
                    Receivestring = Encoding.ASCII.GetString(buffer);

                    // A reply that does not echo the command text is taken as the device name and
                    // returned at once.
                    if (!Receivestring.Contains("ENTER_QA_MODE"))
                    {
                        break;
                    }

                    // A reply that echoes ENTER_QA_MODE gets both exit strings, followed by a 3 s
                    // pause. The loop condition can never be true, so that reply is then returned
                    // as it stands.
                    CKSerial_QAState("EXIT_MPA_NORMAL_MODE", false);
                    Thread.Sleep(50);

                    CKSerial_QAState("EXIT_MPA_MODE", true);
                    Thread.Sleep(3000);

                    ++count;

                } while (count > 0 && count < 0);

                return Receivestring;
            }
            catch (Exception ex)
            {
                // The message is printed to the console and thrown again as a new exception that
                // carries only this text.
                string s = "CKSerial_Port error: " + CKSerialPort.PortName + " " + ex.Message;
                Console.WriteLine(s);
                throw new Exception(s);
            }

        }
    }
}
