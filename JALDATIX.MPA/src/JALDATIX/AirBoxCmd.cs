namespace JALDATIX
{
    /// <summary>
    /// Command bytes of the air-pressure box. Several names share one code (0xB4 and 0xB5), so the
    /// meaning depends on the command that follows.
    /// </summary>
    public class AirBoxCmd
    {
        internal static readonly byte CmdInit = 0xB0;
        internal static readonly byte CmdMeasure = 0xB1;
        internal static readonly byte CmdAirBlow = 0xB6;
        internal static readonly byte CmdAirStop = 0xB7;
        internal static readonly byte CmdVacuum = 0xB8;
        internal static readonly byte CmdVacuumStop = 0xB9;
        internal static readonly byte CmdStatus = 0xBA;
        internal static readonly byte[] CmdResetSlot0 = new byte[] { 0xB4, 0x00 };
        internal static readonly byte[] CmdReadSlot0 = new byte[] { 0xB5, 0x00 };
        internal static readonly byte[] CmdResetSlot1 = new byte[] { 0xB4, 0x01 };
        internal static readonly byte[] CmdReadSlot1 = new byte[] { 0xB5, 0x01 };
        internal static readonly byte[] CmdResetSlot2 = new byte[] { 0xB4, 0x02 };
        internal static readonly byte[] CmdReadSlot2 = new byte[] { 0xB5, 0x02 };
        internal static readonly byte[] CmdResetSlot3 = new byte[] { 0xB4, 0x03 };
        internal static readonly byte[] CmdReadSlot3 = new byte[] { 0xB5, 0x03 };
        internal static readonly byte CmdResetAutoMode = 0xB4;
        internal static readonly byte CmdReadVersion = 0xB5;
        internal static readonly byte CmdStartTimer = 0xB2;
        internal static readonly byte CmdSetValue = 0xB3;
        internal static readonly byte CmdAutoReset = 0xB4;
        internal static readonly byte CmdSetTime = 0xBB;
        /// <summary>
        /// The largest unsigned 16-bit value, used as the marker for an invalid raw reading.
        /// </summary>
        internal static readonly int InvalidRawValue = 65535;

        /// <summary>
        /// Der Automodus
        /// </summary>
        public static CutometerAutoMode AutoMode { get { return _AM; } set { _AM = value; } }
        /// <summary>
        /// Die Wiederholungsanzahl im Automodus
        /// </summary>
        public static byte Repetition { get { return _Rep; } set { _Rep = value; } }
        /// <summary>
        /// Der Druck im Automodus in mBar
        /// </summary>
        public static int Pressure { get { return _Pre; } set { _Pre = value; } }
        /// <summary>
        /// Druckzeit im Automodus in msec
        /// </summary>
        public static int OnTime { get { return _ApplyT; } set { _ApplyT = value; } }

        /// <summary>
        /// Entlastungszeit im Automodus in msec
        /// </summary>
        public static int OffTime { get { return _ReleaseT; } set { _ReleaseT = value; } }

        static private CutometerAutoMode _AM = CutometerAutoMode.M1_MiddleBottom;
        static private byte _Rep = 0x01;
        /// <summary>
        /// Der Druck im Automodus in mBar
        /// </summary>
        static private int _Pre = 300;
        /// <summary>
        /// Druckzeit im Automodus in msec
        /// </summary>
        static private int _ApplyT = 1000;
        /// <summary>
        /// Entlastungszeit im Automodus in msec
        /// </summary>
        static private int _ReleaseT = 1000;
    }
}
