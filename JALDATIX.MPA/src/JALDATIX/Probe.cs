/*
 * Represents one addressed probe reached through a shared CKPort. The constructor stores the
 * probe's identity and its port. Each command sends a one-byte payload through GetPort().DoCommand
 * with command id 2 and decodes byte 1 of the reply. SelectProbe sends the probe's own Address,
 * while ReadState and ReadError send fixed register bytes. ReadError turns its code into text
 * through the overridable ErrorMessage. The port is fetched on every call, so replacing it with
 * SetPort redirects all later commands.
 */
using System;

namespace JALDATIX
{
    /// <summary>
    /// Probe class.
    /// </summary>
    public abstract class Probe
    {
        int probeType;
        string name;
        string sn;
        string version;
        string subVersion;
        byte address;
        CKPort port;

        #region Constructors, basics...

        /// <summary>
        /// Subversion is not among the arguments and stays null until a derived class assigns it
        /// through its protected setter.
        /// </summary>
        internal Probe(CKPort port, int probeType, string name, string sn, string version, byte address)
        {
            this.SetPort(port);
            this.TypeId = probeType;
            this.Name = name;
            this.SerialNumber = sn;
            this.Version = version;
            this.Address = address;
        }

        public int TypeId
        {
            get => probeType;
            private set => probeType = value;
        }
        public string Name
        {
            get => name;
            private set => name = value;
        }
        public string SerialNumber
        {
            get => sn;
            private set => sn = value;
        }
        public string Version
        {
            get => version;
            private set => version = value;
        }
        public string Subversion
        {
            get => subVersion;
            protected set => subVersion = value;
        }

        /// <summary>
        /// Joins Version and Subversion with a colon that is always present and skips either part
        /// when it is null or empty. Version "2.1" with no Subversion gives "2.1:", and neither
        /// part gives ":".
        /// </summary>
        public string FullVersion
        {
            get
            {
                string ver = string.Empty;
                if(!string.IsNullOrEmpty(Version))
                {
                    ver += Version;
                }
                ver += ":";
                if(!string.IsNullOrEmpty(Subversion))
                {
                    ver += Subversion;
                }
                return ver;
            }
        }

        public byte Address
        {
            get => address;
            private set => address = value;
        }

        internal CKPort GetPort()
        {
            return port;
        }

        internal void SetPort(CKPort port)
        {
            this.port = port;
        }

        public override string ToString()
        {
            return string.Format("{0} (Addr {1}, Type {2}, Ver {3}, SN {4})", Name, Address, TypeId, Version, SerialNumber);
        }

        #endregion

        /// <summary>
        /// Send probe address command.
        /// </summary>
        /// <returns>Probe state</returns>
        public virtual ProbeState SelectProbe()
        {
            // The payload is this probe's Address, and the reply byte at index 1 becomes the
            // state, so the reply must hold at least two bytes.
            return new ProbeState(GetPort().DoCommand(2, new byte[] { Address })[1]);
        }

        /// <summary>
        /// Read state register.
        /// </summary>
        /// <returns>Probe state</returns>
        public virtual ProbeState ReadState()
        {
            // Uses the same request shape as SelectProbe, but the payload is the fixed byte 0xB0
            // instead of the address; the state again comes from index 1 of the reply.
            return new ProbeState(GetPort().DoCommand(2, new byte[] { 0xB0 })[1]);
        }

        /// <summary>
        /// Read error register.
        /// </summary>
        /// <returns>Probe error</returns>
        public virtual ProbeError ReadError()
        {
            // The raw code is kept alongside its text, so callers can test the number as well as
            // show the message.
            byte code = GetPort().DoCommand(2, new byte[] { 0xB6 })[1];
            return new ProbeError(code, ErrorMessage(code));
        }

        /// <summary>
        /// Retrive error message.
        /// </summary>
        /// <param name="code">Error code</param>
        /// <returns>Error message</returns>
        protected virtual string ErrorMessage(int code)
        {
            // Codes 0 through 8 map one-to-one onto TYPE_RET_ERROR entries, and any other value,
            // such as 9 or a negative number, falls through to OTHER_ERROR. ReadError passes a
            // byte, so the codes it supplies range from 0 to 255.
            if (code == 0)
                return TYPE_RET_ERROR.NO_ERROR.Message;
            if (code == 1)
                return TYPE_RET_ERROR.COMMAND_UNKNOWN.Message;
            if (code == 2)
                return TYPE_RET_ERROR.INSTANCE_ERROR.Message;
            if (code == 3)
                return TYPE_RET_ERROR.GET_DATA_ERROR.Message;
            if (code == 4)
                return TYPE_RET_ERROR.NBR_DATA_ERROR.Message;
            if (code == 5)
                return TYPE_RET_ERROR.INIT_ERROR.Message;
            if (code == 6)
                return TYPE_RET_ERROR.INIT_COMPLETE.Message;
            if (code == 7)
                return TYPE_RET_ERROR.HARDWARE_FAILURE.Message;
            if (code == 8)
                return TYPE_RET_ERROR.MEMORY_WEAR_THRESHOLD_REACHED.Message;

            return TYPE_RET_ERROR.OTHER_ERROR.Message;
        }
    }
}
