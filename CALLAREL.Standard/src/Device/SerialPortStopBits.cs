namespace CALLAREL.Standard.Device
{
    /// <summary>
    /// Explicit values matching the System.IO.Ports stop-bit codes. None is 0 and is not accepted
    /// by SerialPort.StopBits.
    /// </summary>
    public enum SerialPortStopBits
    {
        //
        // Summary:
        //     No stop bits are used. This value is not supported by the Overload:System.IO.Ports.SerialPort.StopBits
        //     property.
        None = 0,
        //
        // Summary:
        //     One stop bit is used.
        One = 1,
        //
        // Summary:
        //     1.5 stop bits are used.
        OnePointFive = 3,
        //
        // Summary:
        //     Two stop bits are used.
        Two = 2
    }
}
