// Stand-in for FTD2XX_NET (the FTDI USB driver): a machine with no FTDI device attached, so none is listed or opened.
namespace FTD2XX_NET
{
    public class FTDI
    {
        /// <summary>
        /// Only the first five statuses of the driver's enumeration, with the same values 0 to 4;
        /// the driver's further codes are not defined here.
        /// </summary>
        public enum FT_STATUS { FT_OK, FT_INVALID_HANDLE, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED, FT_IO_ERROR }

        /// <summary>
        /// The driver names one member per chip type; only the unknown type exists here.
        /// </summary>
        public enum FT_DEVICE { FT_DEVICE_UNKNOWN }

        public class FT_PURGE
        {
            public const byte FT_PURGE_RX = 0x01;
            public const byte FT_PURGE_TX = 0x02;
        }

        /// <summary>
        /// The driver's node also has flags, location and handle fields; only type, ID, serial
        /// number and description exist here.
        /// </summary>
        public class FT_DEVICE_INFO_NODE
        {
            public FT_DEVICE Type;
            public uint ID;
            public string SerialNumber;
            public string Description;
        }

        /// <summary> Never true: no device can be opened. </summary>
        public bool IsOpen => false;

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = 0;
            return FT_STATUS.FT_OK;
        }

        /// <summary> There is no device to put into the list. </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist) => FT_STATUS.FT_OK;

        public FT_STATUS OpenBySerialNumber(string serialnumber) => FT_STATUS.FT_DEVICE_NOT_FOUND;

        public FT_STATUS OpenByDescription(string description) => FT_STATUS.FT_DEVICE_NOT_FOUND;

        public FT_STATUS GetCOMPort(out string ComPortName)
        {
            ComPortName = null;
            return FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Close() => FT_STATUS.FT_OK;

        public FT_STATUS SetBaudRate(uint BaudRate) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetDataCharacteristics(byte DataBits, byte StopBits, byte Parity) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetTimeouts(uint ReadTimeout, uint WriteTimeout) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetDTR(bool Enable) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetRTS(bool Enable) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetBreak(bool Enable) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS GetPinStates(ref byte PinStates) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS SetLatency(byte Latency) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS StopInTask() => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS RestartInTask() => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS Purge(uint purgemask) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS GetRxBytesAvailable(ref uint RxQueue) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead) => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten) => FT_STATUS.FT_DEVICE_NOT_OPENED;
    }
}
