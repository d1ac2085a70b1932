/*
 * Controls a frictiometer probe with a motor. Measurements run continuously, while motor speed is
 * staged by SetSpeed (clamped and flagged pending) and reaches the device only through SendSpeed.
 * StopMotor sends a separate stop command, and every exchange reads its status from index 1 of the
 * reply.
 */
using System;
using System.IO.Ports;
using App.Resources;

namespace JALDATIX
{
    /// <summary>
    /// Probe class to handle friction instances.
    /// </summary>
    public class Frictiometer : GenericSimpleProbe, ISimpleProbe
    {
        //############################################################################################
        #region public fields and properties
        public int MotorSpeed { get; internal set; }
        public bool SetSpeedPending { get; internal set; }
        public bool StopMotorPending { get; internal set; }
        public bool WriteCalibrationDataPending { get; set; }
        #endregion
        
        internal Frictiometer( CKPort port, int typeId, string name, string sn, string version, byte address )
            : base( port, typeId, name, sn, version, address )
        {
            IsContinuousMeasurement = true;
            UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
            MeasurementMinInterval = TimeSpan.FromSeconds(1);

            // Only stages speed 60 and sets SetSpeedPending; the constructor sends nothing to the
            // device.
            SetSpeed(60);
        }

        //############################################################################################
        #region public methods - measurement
        public ProbeMeasureValue ReadMeasureValue()
        {
            // The reply is 4 bytes, and the two-byte value in bytes 2 and 3 is returned unscaled.
            var result = base.GetPort().DoCommand( 4, 0xB1 );
            var state = new ProbeState( result[1] );

            // Category 3 and 6
            var value = Util.IntFromTwoByte( result[2], result[3] );
                       

            return  new ProbeMeasureValue( state, new double [] { value } );
        }

        internal ProbeMeasureValue SendSpeed()
        {
            var speed = MotorSpeed;
            // Bounds the speed to one byte, since it is sent as a single byte. SetSpeed already
            // limits it to 10–250, so this matters only when MotorSpeed is assigned some other
            // way.
            if( speed > 255 )
            {
                speed = 255;
            }
            if( speed < 0 )
            {
                speed = 0;
            }
            // Sends 0xB2 followed by the speed byte and expects a 2-byte reply; SetSpeedPending is
            // left unchanged.
            var result = base.GetPort().DoCommand( 2, new byte[] { 0xB2, ( byte )speed } );
            var state = new ProbeState( result[1] );

            return new ProbeMeasureValue( state, Array.Empty<double>() );
        }

        internal ProbeMeasureValue StopMotor()
        {
            // Stop command 0xB3, with a 2-byte reply and the status at index 1.
            var result = base.GetPort().DoCommand( 2, 0xB3 );
            var state = new ProbeState( result[1] );

            return new ProbeMeasureValue( state, Array.Empty<double>() );
        }

        public void SetSpeed(int speed)
        {
            // Example: SetSpeed(300) stores 250 and SetSpeed(0) stores 10.
            speed = Util.Clamp(10,250, speed);
            SetSpeedPending = true;
            MotorSpeed = speed;
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Codes 6, 10 and 11 map to localized texts, with code 11 sharing its text with Colormeter
        /// and Corneometer; other codes go to the base class.
        /// </summary>
        protected override string ErrorMessage( int code )
        {
            if( code == 6 )
            {
                return StringTable.Text333();
            }
            else if( code == 10 )
            {
                return StringTable.Text334();
            }
            else if( code == 11 )
            {
                return StringTable.Text329();
            }
            else
            {
                return base.ErrorMessage( code );
            }
        }
        #endregion
    }
}
