/*
 * Extends Probe with a flag that switches console logging on. Its overrides of Equals,
 * GetHashCode, ReadError, ReadState, SelectProbe, ToString and ErrorMessage each just call the
 * base version. The three status helpers share one pattern: select this probe, and if the returned
 * state reports an error, read the error register. With the flag set, they print either the error
 * text or a line describing the command. They return nothing, so outcomes show up only in that
 * output.
 */
using System;

namespace JALDATIX
{
    /// <summary>
    /// Probe class.
    /// </summary>
    public abstract class ProbeEx : Probe
    {
        /// <summary>
        /// Defaults to false, so the status helpers stay silent unless a caller sets it.
        /// </summary>
        bool isCKDevelopment;
        public bool IsCKDevelopment
        {
            get => isCKDevelopment;
            set => isCKDevelopment = value;
        }
        #region Constructors, basics...

        internal ProbeEx(CKPort port, int probeType, string name, string sn, string version, byte address) : base(port, probeType, name, sn, version, address)
        {

        }

        #endregion

        /// <summary>
        /// Probe does not override Equals, so this remains reference equality, and two instances
        /// with the same serial number are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ProbeError ReadError()
        {
            return base.ReadError();
        }

        public override ProbeState ReadState()
        {
            return base.ReadState();
        }

        public override ProbeState SelectProbe()
        {
            return base.SelectProbe();
        }

        public override string ToString()
        {
            return base.ToString();
        }

        protected override string ErrorMessage(int code)
        {
            return base.ErrorMessage(code);
        }

        /// <summary>
        /// onCommand appears only in the log text, as two uppercase hex digits (10 becomes "0A").
        /// This method itself sends only the select command, plus the error read when selection
        /// reports an error.
        /// </summary>
        internal virtual void WriteStatus(byte onCommand)
        {
            if (SelectProbe().isError)
            {
                ProbeError err = ReadError();
                if (IsCKDevelopment)
                {
                    Console.WriteLine("Error occured: (probe {0}) {1}", SerialNumber, err.ErrorMessage);
                }
            }
            else
            {
                if (IsCKDevelopment)
                {
                    Console.WriteLine("Command {0} sent to probe {1} (SN : {2}) .", onCommand.ToString("X2"), Name, SerialNumber);
                }
            }
        }

        /// <summary>
        /// Follows the same flow as WriteStatus, and data appears only in the success message.
        /// </summary>
        internal virtual void WriteStatusWithValue(byte onCommand, int data)
        {
            if (SelectProbe().isError)
            {
                ProbeError err = ReadError();
                if (IsCKDevelopment)
                {
                    Console.WriteLine("Error occured: (probe {0}) {1}", SerialNumber, err.ErrorMessage);
                }
            }
            else
            {
                if (IsCKDevelopment)
                {
                    Console.WriteLine("Command {0} with data {1} sent to probe {2} (SN : {3}).", onCommand.ToString("X2"), data, Name, SerialNumber);
                }
            }
        }

        internal virtual void WriteBytesStatus(byte[] onCommand)
        {
            if (SelectProbe().isError)
            {
                ProbeError err = ReadError();
                if (IsCKDevelopment)
                {
                    Console.WriteLine("Error occured: (probe {0}) {1}", SerialNumber, err.ErrorMessage);
                }
            }
            else
            {
                if (IsCKDevelopment)
                {
                    // BitConverter.ToString prints the bytes as dash-separated hex pairs, so {
                    // 0x01, 0xAB } shows as "01-AB".
                    Console.WriteLine("Command {0} sent to probe {1} (SN : {2}).", BitConverter.ToString(onCommand), Name, SerialNumber);
                }
            }
        }
    }
}
