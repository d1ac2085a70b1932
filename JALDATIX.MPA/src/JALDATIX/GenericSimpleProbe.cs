using System;

namespace JALDATIX
{
    /// <summary>
    /// Base class for simple probe classes
    /// </summary>
    public abstract class GenericSimpleProbe : Probe
    {
        //############################################################################################
        #region privates

        private TimeSpan measurementMinInterval = TimeSpan.FromSeconds( 0 );

        #endregion
        /// <summary>
        /// Backing fields for the trigger and measurement state that the polling logic reads and
        /// writes through the properties below.
        /// </summary>
        private bool isCheckCalActive;
        private bool isActivateCheckCal;
        private bool isContinuousMeasurement;
        private bool lastReedSwitchStateActive;
        private DateTime? lastTimeStampMeasuredData;
        private bool measurementStarted;
        private bool measurementStartedLast;
        private TriggerMode usedTriggerMode;
        private bool continuousRapidMode;
        private int measurementResponseMilliseconds;

        //############################################################################################
        #region public fields and properties
        public bool IsContinuousMeasurement
        {
            get { return this.isContinuousMeasurement; }
            set { this.isContinuousMeasurement = value; }
        }

        public bool IsSingleMeasurement { get { return !IsContinuousMeasurement; } }

        public bool IsCheckCalMode { get { return this.isCheckCalActive; } private set { this.isCheckCalActive = value; } }

        public bool LastReedswitchStateActive { get { return this.lastReedSwitchStateActive; } set { this.lastReedSwitchStateActive = value; } }

        public bool MeasurementStarted { get { return this.measurementStarted; } set { this.measurementStarted = value; } }

        public bool LastMeasurementStarted { get { return this.measurementStartedLast; } set { this.measurementStartedLast = value; } }

        public DateTime? TimeStampBeforeLastMeasurement { get { return this.lastTimeStampMeasuredData; } set { this.lastTimeStampMeasuredData = value; } }

        /// <summary>
        /// portion of time between 2 single or continuous measurements
        /// </summary>
        public TimeSpan MeasurementMinInterval { get => measurementMinInterval; set => measurementMinInterval = value; }

        /// <summary>
        /// The actual mode by wich the measurement starts or ends .
        /// </summary>
        public TriggerMode UsedTriggerMode { get => this.usedTriggerMode; set => this.usedTriggerMode = value; }

        /// <summary>
        /// True if rapid mode is enabled for the probe
        /// </summary>
        public bool IsContinuousRapidMode { get => this.continuousRapidMode; set => this.continuousRapidMode = value; }

        /// <summary>
        /// Contains the sum of milliseconds the measurement needs to be finished
        /// Example
        /// 20ms for every application or reedswitch time stamp for flex - the application or reedswitch status has to be checked
        /// after every timer cycle but the flex is slow and only gives the history of application or reedswitch
        /// status to the master on every 20 polling times. That means after different application or reedswitch status changes we need the value
        /// after every 20 times * 20 ms - finally we get 400ms for response 
        /// </summary>
        public int MeasurementResponseTimeMilliseconds { get => this.measurementResponseMilliseconds; set => this.measurementResponseMilliseconds = value; }

        /// <summary>
        /// Returns this same instance, typed as Probe.
        /// </summary>
        public Probe Probe
        {
            get { return this; }
        }
        #endregion

        internal GenericSimpleProbe(CKPort port, int typeId, string name, string sn, string version, byte address)
            : base( port, typeId, name, sn, version, address )
        {
            // Every probe starts outside check-calibration mode.
            IsCheckCalMode = false;
        }

        //############################################################################################
        #region public methods
        public virtual void StartMeasurement()
        {
            // This only sets the flag; the polling logic reads it to start the actual measurement.
            MeasurementStarted = true;
        }

        public virtual void StopMeasurement()
        {
            MeasurementStarted = false;
        }

        public void ActivateCheckcalMode( )
        {
            IsCheckCalMode = true;
        }

        public void DeactivateCheckcalMode( )
        {
            IsCheckCalMode = false;
        }
        #endregion
    }
}
