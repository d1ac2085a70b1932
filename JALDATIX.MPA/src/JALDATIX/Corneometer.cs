/*
 * Reads a single two-byte value from a corneometer probe and scales it to 0–99 for type 16 or to
 * 0–120 otherwise. It uses single, triggered measurements with a one-second minimum interval, and
 * zero-offset writes are not supported.
 */
using System;
using App.Resources;
using JALDATIX.HMath;

namespace JALDATIX
{
    /// <summary>
    /// Probe class to handle corneometer instances.
    /// </summary>
    public class Corneometer : GenericSimpleProbe, ISimpleProbe
    {
        public bool WriteCalibrationDataPending { get; set; }

        internal Corneometer( CKPort port, int typeId, string name, string sn, string version, byte address )
            : base( port, typeId, name, sn, version, address )
        {
            IsContinuousMeasurement = false;
            UsedTriggerMode = TriggerMode.ReedswitchAndApplication;
            MeasurementMinInterval = TimeSpan.FromSeconds(1);
        }

        //############################################################################################
        #region public methods - measurement
        public ProbeMeasureValue ReadMeasureValue()
        {
            // The reply is 4 bytes: status at index 1 and the raw value in bytes 2 and 3.
            var result = GetPort().DoCommand( 4, 0xB1 );
            var state = new ProbeState( result[1] );

             
            // Category 3 and 6
            double value = Util.IntFromTwoByte( result[2], result[3] );

            // Category 6
            if( ( int )TypeId == 16 ) 
            {
                // Type 16 interpolates with endpoints 0→0 and 1000→99, then rounds to one decimal
                // and clamps to 0–99; a raw 500 gives 49.5.
                value = Util.LinearInterPolation(0, 0, 1000, 99, value);
                value = Util.Clamp(0, 99, Math.Round(value , 1));
            }
            else
            {
                // Other types use endpoints 0→0 and 1200→120, in effect raw/10, clamped to 0–120;
                // a raw 500 gives 50.
                value = Util.LinearInterPolation(0, 0, 1200, 120, value);
                value = Util.Clamp(0, 120, Math.Round(value, 1));
            }
            return  new ProbeMeasureValue( state, new []{ value } );
        
        }

        public ProbeState WriteCalibrationOffset()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Same code-to-text mapping as Colormeter.
        /// </summary>
        protected override string ErrorMessage( int code )
        {
            if( code == 10 )
            {
                return StringTable.Text328();
            }
            else if( code == 11 )
            {
                return StringTable.Text329();
            }
            else if( code == 12 )
            {
                return StringTable.Text330();
            }
            else if( code == 13 )
            {
                return StringTable.Text331();
            }
            else
            {
                return base.ErrorMessage( code );
            }
        }
        #endregion
    }
}
