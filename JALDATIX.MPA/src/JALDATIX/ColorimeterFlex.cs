/*
 * Drives a colorimeter probe with swappable cone or cylinder heads over the shared probe port.
 * Every device exchange goes through base.GetPort().DoCommand with a fixed command byte array and
 * an expected reply length, and each method builds a ProbeState from one status byte of that
 * reply. Measuring, head selection and head-type reads are single round trips. The zero-offset
 * write first checks a pre-calibration status, then sends the serialized ZeroOffsets and copies
 * the device's before/after figures back into that same object. ZeroOffsets must be assigned, for
 * example by SetZeroOffset, before WriteCalibrationOffset or CheckLastZeroOffsetDateTimeMatch
 * runs, and CurrentHeadType is updated only by ReadHeadType.
 */
using System;
using System.IO.Ports;
using System.Linq;
using App.Resources;

namespace JALDATIX
{
    /// <summary>
    /// Probe class to handle colorimete flex instances.
    /// </summary>
    public class ColorimeterFlex : GenericSimpleProbe, ISimpleProbe
    {
        //############################################################################################
        #region public fields
        public const string ZERO_OFFSET_CALIBRATION_STARTED = "Zero offset calibration started";
        public const string ZERO_OFFSET_CALIBRATION_ENDED = "Zero offset calibration ended";
        public const string HEAD_CHANGED = "Head changed";
        public const string HEAD_UNKNOWN = "Head unknown";

        /// <summary>
        /// each drop must have a time of 20 ms
        /// </summary>
        private int zeronoff_step_speedinms_eachdrops_20ms = 16;
        #endregion public fields

        #region command data for setter
        private byte[] set_zero_command_data = new byte[] { 102, 9, 17, 10, 222, 10 };
        /// <summary>
        /// Prefix byte for the zero-offset write; WriteCalibrationOffset appends
        /// ZeroOffsets.Serialize() after it, so the device receives this byte followed by the
        /// offset payload.
        /// </summary>
        private byte[] set_calibration_command_data = new byte[] { 203 };
        /// <summary>
        /// SetConeHead and SetCylinderHead send these two sequences, which differ only in their
        /// last byte; neither method updates CurrentHeadType.
        /// </summary>
        private byte[] set_cone_command_data = new byte[] { 180, 7, 2 };
        private byte[] set_cylinder_head_command_data = new byte[] { 180, 7, 1 };
        #endregion

        #region command data for getter
        /// <summary>
        /// Sent by WriteCalibrationOffset before the write; the reply is one byte longer than this
        /// command, and the status is taken from its last byte.
        /// </summary>
        private byte[] get_pre_zero_calibration_command_data = new byte[] { 180, 11, 5 };

        /// <summary>
        /// Sent by this class's GetPort method, which expects 46 reply bytes: a status byte
        /// followed by 45 bytes handed to ProbeCalibrationFromBinary.
        /// </summary>
        private byte[] get_calibration_data_command_data = new byte[] { 184 };

        /// <summary>
        /// ReadZeroOffsetDates sends this and expects 17 bytes: status at index 0, the cylinder
        /// date in bytes 3–9 and the cone date from byte 10 onward.
        /// </summary>
        private byte[] get_date_time_cylinder_cone_data = new byte[] { 179, 5 };

        //To read the colorimeter sensor head type
        private byte[] get_head_type_command_data = new byte[] { 179, 7 };
        #endregion

        #region public fields and properties
        public bool IsSetCylinderHeadPending { get; set; }

        public bool IsSetConeHeadPending { get; set; }

        public bool IsReadHeadTypePending { get; set; }

        public bool IsReadCalibrationDataPending { get; set; }

        public bool WriteCalibrationDataPending { get; set; }

        public bool IsReadLastZeroOffsetDateTimePending { get; set; }

        public bool IsZeroOffsetDone { get; set; }

        /// <summary>
        /// Set only by ReadHeadType; an unrecognized head code becomes HeadType.undefined, and then
        /// neither IsConeHeadMounted nor IsCylinderHeadMounted is true.
        /// </summary>
        public HeadType CurrentHeadType { get; private set; }

        public bool IsConeHeadMounted { get { return CurrentHeadType == HeadType.cone; } }

        public bool IsCylinderHeadMounted { get { return CurrentHeadType == HeadType.cylinder; } }

        public bool IsInitialized { get; internal set; }

        public bool IsCheckCalStartReady { get; internal set; }

        /// <summary>
        /// Filled by ReadZeroOffsetDates from the dates stored in the device, and compared against
        /// ZeroOffsets.LastZeroOffsetDate in CheckLastZeroOffsetDateTimeMatch.
        /// </summary>
        public DateTime? LastDateZeroOffsetCheckCalCone { get; set; }

        public DateTime? LastDateZeroOffsetCheckCalCylinder { get; set; }

        /// <summary>
        /// Replaced by this class's GetPort method; it is null after an error status or when
        /// parsing the reply throws.
        /// </summary>
        public ProbeCalibrationXYZ CalibrationData { get; set; }

        /// <summary>
        /// Dereferenced without a null check by WriteCalibrationOffset and
        /// CheckLastZeroOffsetDateTimeMatch, so it must be assigned first, typically via
        /// SetZeroOffset.
        /// </summary>
        public ProbeZeroOffsetXYZ ZeroOffsets { get; set; }
        #endregion

        internal ColorimeterFlex(CKPort port, int typeId, string name, string sn, string version, byte address)
           : base(port, typeId, name, sn, version, address)
        {
            // Single measurements started by reed switch or application, the same setup as
            // Colormeter and Corneometer.
            IsContinuousMeasurement = false;
            UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
        }

        //############################################################################################
        #region public methods - measurement
        /// <summary>
        /// Read X, Y and Z from the colorimeter.
        /// </summary>
        /// <returns></returns>
        public ProbeMeasureValue ReadMeasureValue()
        {
            // Calls base.GetPort explicitly because the unqualified GetPort in this class is the
            // calibration-data read. The 22-byte reply holds the status at index 1, then nine
            // two-byte values and two single bytes.
            var bytes     = base.GetPort().DoCommand( 22, new byte[] { 177 } );

            System.Threading.Thread.SpinWait( 2 );

            var state     = new ProbeState( bytes[1] );
            // Each byte pair is combined by Util.IntFromTwoByte and divided by 100, so a combined
            // value of 4523 becomes 45.23; the same scaling applies from x through r.
            var x         = Util.IntFromTwoByte( bytes[2],  bytes[ 3]) / 100.0; //Value of x, Index (2,3)
            var y         = Util.IntFromTwoByte( bytes[4],  bytes[ 5]) / 100.0; //Value of y, Index (4,5)
            var z         = Util.IntFromTwoByte( bytes[6],  bytes[ 7]) / 100.0; //Value of z, Index (6,7)
            var l         = Util.IntFromTwoByte( bytes[8],  bytes[ 9]) / 100.0;
            var a         = Util.IntFromTwoByte( bytes[10], bytes[11]) / 100.0;
            var b         = Util.IntFromTwoByte( bytes[12], bytes[13]) / 100.0;
            var csi       = Util.IntFromTwoByte( bytes[14], bytes[15]) / 100.0;
            var ita       = Util.IntFromTwoByte( bytes[16], bytes[17]) / 100.0;
            var r         = Util.IntFromTwoByte( bytes[18], bytes[19]) / 100.0;
            // g and blue are raw single bytes without the /100 scaling, so the returned array
            // holds 11 values in the order x, y, z, l, a, b, csi, ita, r, g, blue.
            var g         = bytes[20];
            var blue      = bytes[21];
            return  new ProbeMeasureValue( state, new double[]{ x, y, z ,l, a, b, csi, ita, r, g, blue} );
        }

        /// <summary>
        /// writes a zero offset to a colorimeter with a cylinder or cone head and saves the values in the device class.
        /// </summary>
        /// <returns>status of the operation.</returns>
        public ProbeState WriteCalibrationOffset()
        {
            // get pre-zero-calibration values
            var tempbytes = get_pre_zero_calibration_command_data;
            // Pre-check round trip; an error status here returns before anything is written to the
            // device.
            var bytes     = base.GetPort().DoCommand( 1 + tempbytes.Length, tempbytes ); // postion 1 is the status

            // Unlike the other replies in this class, this status is read from the last byte of
            // the response.
            var state     = new ProbeState( bytes[bytes.Length - 1] );
            if( state.isError )
            {
                return state;
            }

            var commandbytes = set_calibration_command_data;
            // The timestamp is set before sending, so ZeroOffsets carries the new date even if the
            // device then reports an error. It is also the value later compared by
            // CheckLastZeroOffsetDateTimeMatch.
            ZeroOffsets.LastZeroOffsetDate = DateTime.UtcNow;
            var zeroOffsetBytes = ZeroOffsets.Serialize();
            var writeBytes = commandbytes.Concat( zeroOffsetBytes ).ToArray();
            int timeBase = 20;
            // Timeout in milliseconds: 16 steps × 20 ms = 320 ms, plus 20 000 ms, giving 20 320 ms
            // for the device to finish.
            int timeMax = zeronoff_step_speedinms_eachdrops_20ms * timeBase + 20000; // 20 s have to be added
            // The expected reply length grows with the payload: 51 bytes plus the length of
            // writeBytes.
            bytes = base.GetPort().DoCommandWithTimeOut( 51 + writeBytes.Length, timeMax, writeBytes );

            // Status comes from index 14, and the result block starts right after it: with i = 13,
            // the first value is read from bytes 15 and 16.
            state = new ProbeState( bytes[14] );
            if( !state.isError )
            {
                // get calib. data
                var i = 13;
                // Twenty-four two-byte values follow in bytes 15 to 62, each scaled by /100. They
                // are the measured X/Y/Z, raw dark and raw Hell readings before calibration, the
                // same nine after, then the X/Y/Z differences before and after.
                double xVal          = Util.IntFromTwoByte( bytes[2 + i], bytes[3 + i]) / 100.0;
                double yVal          = Util.IntFromTwoByte( bytes[4 + i], bytes[5 + i]) / 100.0;
                double zVal          = Util.IntFromTwoByte( bytes[6 + i], bytes[7 + i]) / 100.0;
                double xRawDarkVal   = Util.IntFromTwoByte( bytes[8 + i], bytes[9 + i]) / 100.0;
                double yRawDarkVal   = Util.IntFromTwoByte( bytes[10 + i], bytes[11 + i]) / 100.0;
                double zRawDarkVal   = Util.IntFromTwoByte( bytes[12 + i], bytes[13 + i]) / 100.0;
                double xRawHellVal   = Util.IntFromTwoByte( bytes[14 + i], bytes[15 + i]) / 100.0;
                double yRawHellVal   = Util.IntFromTwoByte( bytes[16 + i], bytes[17 + i]) / 100.0;
                double zRawHellVal   = Util.IntFromTwoByte( bytes[18 + i], bytes[19 + i]) / 100.0;
                double xValAfterCal  = Util.IntFromTwoByte( bytes[20 + i], bytes[21 + i]) / 100.0;
                double yValAfterCal  = Util.IntFromTwoByte( bytes[22 + i], bytes[23 + i]) / 100.0;
                double zValAfterCal  = Util.IntFromTwoByte( bytes[24 + i], bytes[25 + i]) / 100.0;
                double xRawDarkValAfterCal = Util.IntFromTwoByte(bytes[26 + i], bytes[27 + i]) / 100.0;
                double yRawDarkValAfterCal = Util.IntFromTwoByte(bytes[28 + i], bytes[29 + i]) / 100.0;
                double zRawDarkValAfterCal = Util.IntFromTwoByte(bytes[30 + i], bytes[31 + i]) / 100.0;
                double xRawHellValAfterCal = Util.IntFromTwoByte(bytes[32 + i], bytes[33 + i]) / 100.0;
                double yRawHellValAfterCal = Util.IntFromTwoByte(bytes[34 + i], bytes[35 + i]) / 100.0;
                double zRawHellValAfterCal = Util.IntFromTwoByte(bytes[36 + i], bytes[37 + i]) / 100.0;
                double diffXBefore         = Util.IntFromTwoByte(bytes[38 + i], bytes[39 + i]) / 100.0;
                double diffYBefore         = Util.IntFromTwoByte(bytes[40 + i], bytes[41 + i]) / 100.0;
                double diffZBefore         = Util.IntFromTwoByte(bytes[42 + i], bytes[43 + i]) / 100.0;
                double diffXAfter          = Util.IntFromTwoByte(bytes[44 + i], bytes[45 + i]) / 100.0;
                double diffYAfter          = Util.IntFromTwoByte(bytes[46 + i], bytes[47 + i]) / 100.0;
                double diffZAfter          = Util.IntFromTwoByte(bytes[48 + i], bytes[49 + i]) / 100.0;
                // Two flag bytes close the block: byte 64 is the post-calibration result and byte
                // 63 the pre-check result. BitConverter.ToBoolean treats any nonzero byte as true.
                bool resultAfterZeroOK = BitConverter.ToBoolean(bytes, 51 + i);
                bool resultPreOK = BitConverter.ToBoolean(bytes, 50 + i);

                // Results go into the same ZeroOffsets object that was serialized, and only when
                // the status is not an error; on error, the earlier figures stay in place apart
                // from the new date.
                ZeroOffsets.XValueBeforeZeroCalibration = xVal;
                ZeroOffsets.YValueBeforeZeroCalibration = yVal;
                ZeroOffsets.ZValueBeforeZeroCalibration = zVal;
                ZeroOffsets.XRawDarkValueBeforeZeroCalibration = xRawDarkVal;
                ZeroOffsets.YRawDarkValueBeforeZeroCalibration = yRawDarkVal;
                ZeroOffsets.ZRawDarkValueBeforeZeroCalibration = zRawDarkVal;
                ZeroOffsets.XRawHellValueBeforeZeroCalibration = xRawHellVal;
                ZeroOffsets.YRawHellValueBeforeZeroCalibration = yRawHellVal;
                ZeroOffsets.ZRawHellValueBeforeZeroCalibration = zRawHellVal;
                ZeroOffsets.XValueAfterZeroCalibration = xValAfterCal;
                ZeroOffsets.YValueAfterZeroCalibration = yValAfterCal;
                ZeroOffsets.ZValueAfterZeroCalibration = zValAfterCal;
                ZeroOffsets.XRawDarkValueAfterZeroCalibration = xRawDarkValAfterCal;
                ZeroOffsets.YRawDarkValueAfterZeroCalibration = yRawDarkValAfterCal;
                ZeroOffsets.ZRawDarkValueAfterZeroCalibration = zRawDarkValAfterCal;
                ZeroOffsets.XRawHellValueAfterZeroCalibration = xRawHellValAfterCal;
                ZeroOffsets.YRawHellValueAfterZeroCalibration = yRawHellValAfterCal;
                ZeroOffsets.ZRawHellValueAfterZeroCalibration = zRawHellValAfterCal;
                ZeroOffsets.DiffYBeforeZeroCalibration = diffYBefore;
                ZeroOffsets.DiffXBeforeZeroCalibration = diffXBefore;
                ZeroOffsets.DiffZBeforeZeroCalibration = diffZBefore;
                ZeroOffsets.DiffXAfterZeroCalibration = diffXAfter;
                ZeroOffsets.DiffYAfterZeroCalibration = diffYAfter;
                ZeroOffsets.DiffZAfterZeroCalibration = diffZAfter;
                ZeroOffsets.IsResultAfterZeroOffsetOK = resultAfterZeroOK;
                ZeroOffsets.IsResultBeforeZeroOffsetOK = resultPreOK;
            }
            return state;
        }

        /// <summary>
        /// Maps this probe's device codes 10, 11, 12, 26 and 31 to localized texts and leaves every
        /// other code to the base class.
        /// </summary>
        protected override string ErrorMessage( int code )
        {
            if( code == 10 )
            {
                return StringTable.Text323();
            }
            else if( code == 11 )
            {
                return StringTable.Text324();
            }
            else if( code == 12 )
            {
                return StringTable.Text325();
            }
            else if( code == 26 )
            {
                return StringTable.Text326();
            }
            else if( code == 31 )
            {
                return StringTable.Text327();
            }
            else
            {
                return base.ErrorMessage( code );
            }
        }
        #endregion

        //############################################################################################
        #region internal methods
        internal new ProbeState GetPort()
        {
            // This member hides the base GetPort: it does not return the port but reads
            // calibration data. Code in this class that needs the port therefore goes through
            // base.GetPort().
            ProbeState returnValue;

            var command_data = get_calibration_data_command_data;
            // The status is at index 0, and the 45 bytes after it are the calibration payload.
            byte[] bytes = base.GetPort().DoCommand( command_data.Length + 45, command_data );
            returnValue = new ProbeState( bytes[0] );

            try
            {
                // An exception from parsing is swallowed and leaves CalibrationData null, while
                // the device status is still returned. A non-error state therefore does not
                // guarantee that CalibrationData is set.
                if( !returnValue.isError )
                {
                    CalibrationData = ProbeCalibrationXYZ.ProbeCalibrationFromBinary( bytes.Skip( 1 ).ToArray() );
                }
                else
                {
                    CalibrationData = null;
                }
            }
            catch (Exception)
            {
                CalibrationData = null;
            }

            return returnValue;
        }

        internal ProbeState ReadZeroOffsetDates()
        {
            var command_data = get_date_time_cylinder_cone_data;
            var result = base.GetPort().DoCommand( command_data.Length + 1 + 14, command_data );
            var state = new ProbeState( result[0] );
            if( !state.isError )
            {
                // The cylinder date is the 7 bytes at indexes 3–9; the cone date is everything
                // from index 10, which is 7 bytes when the reply has the requested 17.
                byte[] dataBytesCylinder = result.Skip( 3 ).Take( 7 ).ToArray();
                LastDateZeroOffsetCheckCalCylinder = Util.BytesToDateTime( dataBytesCylinder );
                
                byte[] dataBytesCone = result.Skip( 10 ).ToArray();
                LastDateZeroOffsetCheckCalCone = Util.BytesToDateTime( dataBytesCone );
            }
            return state;
        }

        //returns null if probe is in error state or data not yet fetched
        private bool? CheckLastZeroOffsetDateTimeMatch()
        {
            // Null also results when CurrentHeadType is neither cone nor cylinder.
            bool? result = null;

            // Refreshes the stored head dates from the device on every call, then compares both
            // dates after converting each with Util.DateTimeToBytes, so they count as equal
            // whenever their byte forms match.
            var state = ReadZeroOffsetDates();
            if( !state.isError )
            {
                var dateTimeFromZeroOffsets = Util.DateTimeToBytes( ZeroOffsets.LastZeroOffsetDate );
                if( IsConeHeadMounted )
                {
                    var dateTimeFromHead = Util.DateTimeToBytes( LastDateZeroOffsetCheckCalCone );
                    result = Util.ByteArrayCompare( dateTimeFromZeroOffsets, dateTimeFromHead );
                }
                else if( IsCylinderHeadMounted )
                {
                    var dateTimeFromHead = Util.DateTimeToBytes( LastDateZeroOffsetCheckCalCylinder );
                    result = Util.ByteArrayCompare( dateTimeFromZeroOffsets, dateTimeFromHead );
                }
            }

            return result;
        }

        /// <summary>
        /// Starts a fresh offset record with no date and no readings, discarding the results of any
        /// earlier WriteCalibrationOffset; isReadyToStart is copied to IsCheckCalStartReady.
        /// </summary>
        public void SetZeroOffset( double x, double y, double z, double tolerance, bool isReadyToStart = false )
        {
            ZeroOffsets = new ProbeZeroOffsetXYZ( x, y, z, tolerance, null, Array.Empty<double>() );
            IsCheckCalStartReady = isReadyToStart;
        }

        internal ProbeMeasureValue ReadHeadType()
        {
            // The reply is 4 bytes: status at index 0 and the head code at index 3.
            var bytes    = base.GetPort().DoCommand( 1 + get_head_type_command_data.Length + 1, get_head_type_command_data );

            System.Threading.Thread.SpinWait( 10 );

            var state    = new ProbeState( bytes[0] );
            // CurrentHeadType is updated from byte 3 whatever the status byte says.
            var iHeadType = Convert.ToInt32( bytes[3] );

            // Enum.IsDefined guards the cast, so an unknown code maps to HeadType.undefined
            // instead of an unnamed enum value.
            if( Enum.IsDefined( typeof( HeadType ), iHeadType ) )
            {
                CurrentHeadType = (HeadType)iHeadType;
            }
            else
            {
                CurrentHeadType = HeadType.undefined;
            }

            // The raw head code is returned as the single measure value, even when it was not
            // recognized.
            return new ProbeMeasureValue( state, new double[]{ bytes[3]} );
        }

        internal ProbeState SendStatusCommand()
        {
            var command_data = new byte[] {180, 12};
            // Sends a fixed two-byte status query and expects 12 reply bytes, of which only the
            // status at index 1 is used.
            var bytes    = base.GetPort().DoCommand( command_data.Length + 10, command_data );
            System.Threading.Thread.SpinWait(2);
            return new ProbeState( bytes[1] );
        }
        #endregion

        //############################################################################################
        #region public methods
        public ProbeState SetCylinderHead()
        {
            var command_data = set_cylinder_head_command_data;
            // The reply length is the 3-byte command plus 2, with the status at index 1.
            // CurrentHeadType is not changed here, so ReadHeadType must run to reflect the new
            // head.
            var bytes    = base.GetPort().DoCommand( command_data.Length + 2, command_data );

            System.Threading.Thread.SpinWait( 2 );

            return new ProbeState( bytes[1] );
        }

        public ProbeState SetConeHead()
        {
            var command_data = set_cone_command_data;
            // Same exchange as SetCylinderHead, using the cone command sequence.
            var bytes    = base.GetPort().DoCommand( command_data.Length + 2, command_data );
            System.Threading.Thread.SpinWait(2);
            return new ProbeState( bytes[1] );
        }

        #endregion
    }
}
