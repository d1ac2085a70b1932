/*
 * Wraps a Cutometer probe on an MPA system. It listens on the MPA broadcast for measurement steps
 * and air-box pressure readings. Steps from its own serial number become
 * MPA580MeasurementEventArgs passed to OnMeasurement. Configuration changes are turned into
 * AirBoxCmd and probe settings, and are refused while measuring. When the parent reports CutoDual
 * available, StartMeasurement first requests pressure. The start is then requested by a second
 * StartMeasurement call or by the pressure handler, once pressure is ready and autostart is on.
 * Nothing reacts until SubscribeProbeEvents has attached the handlers.
 */
using JALDATIX.HMath;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    [System.ComponentModel.DescriptionAttribute( "Cutometer" )]
    public class MPA580Wrapper : CutoProbeWrapperBase<  Cutometer, MPA580Configuration, MPA580Sample, MPA580MeasurementEventArgs >
    {
        public CutometerDiameter Diameter { get; set; }
        public bool IsBuildingPressure { get; private set; }
        public int CurrentPressureMbar { get; private set; }

        /// <summary>
        /// Returns a fraction, not a 0–100 value. M1M3 modes measure how close pressure is to the
        /// target; M2M4 modes measure how close it is to zero. Any other mode gives 0, so the
        /// pressure never counts as ready.
        /// </summary>
        public double CurrentStartingPressurePercent =>
            CurrentConfiguration.AutoMode switch
            {
                CutometerAutomaticMode.M1M3 => CurrentM1M3StartingPressurePercent,
                CutometerAutomaticMode.M2M4 => CurrentM2M4StartingPressurePercent,
                CutometerAutomaticMode.M1M3_Repeat => CurrentM1M3StartingPressurePercent,
                CutometerAutomaticMode.M2M4_Repeat => CurrentM2M4StartingPressurePercent,
                _ => 0
            };

        /// <summary>
        /// Computed as 1 / target × current: with a 400 mbar target and 390 mbar current this gives
        /// 0.975.
        /// </summary>
        private double CurrentM1M3StartingPressurePercent => 1d / CurrentConfiguration.CurrentModeConfiguration.TargetPressureMbar * CurrentPressureMbar;
        private double CurrentM2M4StartingPressurePercent => 1d - CurrentM1M3StartingPressurePercent;
        /// <summary>
        /// Ready means above 0.95. For a 400 mbar target that is more than 380 mbar in M1M3 modes,
        /// or less than 20 mbar in M2M4 modes.
        /// </summary>
        public bool IsStartingPressureReady => CurrentStartingPressurePercent > 0.95;

        /// <summary>
        /// The base constructor calls this before this class's constructor body runs. It supplies
        /// an MPA580Configuration, so the typed CurrentConfiguration getter does not cast a plain
        /// CutoBaseConfiguration to null.
        /// </summary>
        protected override CutoBaseConfiguration DefineDefaultConfiguration() => new MPA580Configuration();

        public MPA580Wrapper( Cutometer probe, ProbeType type, MPA mpa )
            : base( probe, type, mpa )
        {
        }
        /// <summary>
        /// Any diameter outside the four listed maps to the 4 mm model.
        /// </summary>
        public override ProbeModel ProbeModel =>
            Diameter switch
            {
                CutometerDiameter.Diameter2mm => ProbeModel.Cutometer2mm,
                CutometerDiameter.Diameter4mm => ProbeModel.Cutometer4mm,
                CutometerDiameter.Diameter6mm => ProbeModel.Cutometer6mm,
                CutometerDiameter.Diameter8mm => ProbeModel.Cutometer8mm,
                _ => ProbeModel.Cutometer4mm,
            };

        public override string CodeName => "MPA 580";

        public override string Name => "Cutometer®";

        /// <summary>
        /// The setter ignores its value, so the mode always reads as Cutometer.
        /// </summary>
        public override ProbeMeasurementMode CurrentMeasurementMode { get => ProbeMeasurementMode.Cutometer; set { } }


        #region Private Methods
        private void MpaBroadcast_CutoMeasurement( object sender, CutometerMeasurementEventArgs e )
        {
            // The broadcast carries steps for every probe; only those matching this wrapper's
            // serial number are handled.
            if ( !e.Probe.SerialNumber.Equals( SerialNumber ) ) return;

            MPA580MeasurementEventArgs evt;

            switch ( e.step )
            {
                // Unrecognised steps raise no event and change no state.
                default:
                    return;

                case CutometerMeasurementEventArgs.StepType.Start:
                    // IsMeasuring is set on Start and cleared on End or Failure; while it is set,
                    // configuration changes throw.
                    IsMeasuring = true;
                    evt = new MPA580MeasurementEventArgs( AdvancedProbeMeasurementEventType.MeasurementStarted ) { Offset = e.offset };
                    break;

                case CutometerMeasurementEventArgs.StepType.MeasureValues:
                    var sample = new MPA580Sample( e.value, e.pressure, e.counter );
                    evt = new MPA580MeasurementEventArgs( AdvancedProbeMeasurementEventType.MeasurementTick, sample ) { Offset = e.offset };
                    break;

                case CutometerMeasurementEventArgs.StepType.End:
                    IsMeasuring = false;
                    evt = new MPA580MeasurementEventArgs( AdvancedProbeMeasurementEventType.MeasurementEnded );
                    break;

                // A failure goes out as a probe error, not as a measurement event, so measurement
                // subscribers see no Ended step for it.
                case CutometerMeasurementEventArgs.StepType.Failure:
                    IsMeasuring = false;
                    OnProbeError( new ProbeErrorEventArgsBase( ProbeErrorCode.MPA580_MeasurementFailed ) );
                    return;
            }

            // Started, Tick and Ended events all carry the broadcast's probe state.
            evt.ProbeState = e.state;
            OnMeasurement( evt );
        }

        private void MpaBroadcast_AirBoxMeasurement( object sender, AirBoxMeasurementEventArgs e )
        {
            // Each air-box reading replaces the stored pressure, then re-checks whether a pending
            // start can now be requested.
            CurrentPressureMbar = e.pressure;
            HandlePressureChange();
        }

        /// <summary>
        /// Requests the start once the starting pressure is ready and autostart is on. It runs on
        /// every pressure update, but acts only while StartMeasurement is waiting for pressure.
        /// </summary>
        private void HandlePressureChange()
        {
            if ( IsBuildingPressure && IsStartingPressureReady && CurrentConfiguration.AutostartMeasurement )
            {
                _ = Task.Delay( 100 );
                // The flag is cleared before the request, so later pressure updates cannot request
                // the start a second time.
                IsBuildingPressure = false;
                WrappedProbe.RequestStartMeasurement = true;
            }
        }
        #endregion

        #region WrapperBase
        public override DateTime? ReadServicingDate() => null;
        /// <summary>
        /// Does nothing when MpaBroadcast is null. Calling it twice attaches each handler twice, so
        /// every broadcast would then be handled twice.
        /// </summary>
        public override void SubscribeProbeEvents()
        {
            if ( MpaBroadcast is not null )
            {
                MpaBroadcast.CutoMeasurement += MpaBroadcast_CutoMeasurement;
                MpaBroadcast.AirBoxMeasurement += MpaBroadcast_AirBoxMeasurement;
            }
        }

        public override void UnsubscribeProbeEvents()
        {
            if ( MpaBroadcast is not null )
            {
                MpaBroadcast.CutoMeasurement -= MpaBroadcast_CutoMeasurement;
                MpaBroadcast.AirBoxMeasurement -= MpaBroadcast_AirBoxMeasurement;
            }
        }

        /// <summary>
        /// Only error code 10 is mapped; every other code yields null.
        /// </summary>
        protected override ProbeErrorCode? GetProbeErrorCode( ProbeErrorEventArgs e ) =>
                e.Error.ErrorCode == 10
                ? ProbeErrorCode.MPA580_TooMuchAmbientLight
                : null;

        protected override void CurrentConfiguration_ProbeConfigurationChangedEvent( object sender, IMeasurementConfigurationChangedEventArgs e )
        {
            // The base handler runs before the IsMeasuring check, so it has already processed the
            // change when the exception is thrown.
            base.CurrentConfiguration_ProbeConfigurationChangedEvent( sender, e );

            if ( IsMeasuring )
                throw new Exception( "Configuration cannot be changed while the probe is actively measuring!" );

            // Each changed property selects one handler. Property types not listed map to null,
            // and the null-conditional Invoke skips them.
            foreach ( var typeOfConfigurationChanged in e.PropertiesChanged )
            {
                ( typeOfConfigurationChanged switch
                {
                    MeasurementConfigurationPropertyType.CutoAutoMode => HandleAutoModeChanged,
                    MeasurementConfigurationPropertyType.CutoTriggerWithReedswitch => HandleTriggerWithReedswitchChanged,
                    MeasurementConfigurationPropertyType.CutoPosition => HandlePositionChanged,
                    MeasurementConfigurationPropertyType.CutoTargetPressure => HandleTargetPressureChanged,
                    MeasurementConfigurationPropertyType.CutoOnTime => HandleOnTimeChanged,
                    MeasurementConfigurationPropertyType.CutoOffTime => HandleOffTimeChanged,
                    MeasurementConfigurationPropertyType.CutoNumberOfCycles => HandleNumberCyclesChanged,
                    _ => default(Action?)
                } )?.Invoke();
            }
        }

        /// <summary>
        /// After switching the air-box mode, the handler re-sends pressure, on time, off time and
        /// cycles. These are all read from CurrentModeConfiguration, so the air box gets the values
        /// for the new mode.
        /// </summary>
        private void HandleAutoModeChanged()
        {
            AirBoxCmd.AutoMode = CurrentConfiguration.AutoMode switch
            {
                CutometerAutomaticMode.M1M3 => CutometerAutoMode.M1_MiddleBottom,
                CutometerAutomaticMode.M2M4 => CutometerAutoMode.M2_UpDownBottom,
                CutometerAutomaticMode.M1M3_Repeat => CutometerAutoMode.M3_MiddleDown,
                CutometerAutomaticMode.M2M4_Repeat => CutometerAutoMode.M4_UpBottom
            };

            HandleTargetPressureChanged();
            HandleOnTimeChanged();
            HandleOffTimeChanged();
            HandleNumberCyclesChanged();
        }

        private void HandleTriggerWithReedswitchChanged() => WrappedProbe.TriggerWithReedswitch = CurrentConfiguration.TriggerWithReedswitch;
        private void HandlePositionChanged() => WrappedProbe.Position = CurrentConfiguration.Position;
        private void HandleTargetPressureChanged() => AirBoxCmd.Pressure = CurrentConfiguration.CurrentModeConfiguration.TargetPressureMbar;
        /// <summary>
        /// Seconds are multiplied by 1000, so a 3 s on time is sent as 3000.
        /// </summary>
        private void HandleOnTimeChanged() => AirBoxCmd.OnTime = CurrentConfiguration.CurrentModeConfiguration.OnTimeSeconds * 1000;
        /// <summary>
        /// Only plain M2M4 forces the off time to 0; M2M4_Repeat still sends its configured off
        /// time.
        /// </summary>
        private void HandleOffTimeChanged() => AirBoxCmd.OffTime = CurrentConfiguration.AutoMode == CutometerAutomaticMode.M2M4
                                                               ? 0
                                                               : CurrentConfiguration.CurrentModeConfiguration.OffTimeSeconds * 1000;

        /// <summary>
        /// The cycle count is clamped to fit a byte, so 300 cycles are sent as 255.
        /// </summary>
        private void HandleNumberCyclesChanged() => AirBoxCmd.Repetition = ( byte )Math.Min( 255, CurrentConfiguration.CurrentModeConfiguration.NumberOfCycles );

        /// <summary>
        /// Without CutoDual and with no pending build-up, the first two branches are skipped and
        /// the third requests the start at once.
        /// </summary>
        public override void StartMeasurement()
        {
            if ( ParentMPA.IsCutoDualAvailable && !IsBuildingPressure ) //If this is the first time they click it
            {
                WrappedProbe.RequestSetPressure = true; //Ask for the pressure to be built
                IsBuildingPressure = true; //Flag that we are asking for pressure
                HandlePressureChange(); //Check if we have the pressure; if we do the measurement starts right away. If we don't, we wait for the pressure updates to start the measurement
            }
            else if ( IsBuildingPressure && IsStartingPressureReady ) //Start measurement if they clicked and we are waiting for pressure, and we are ready
            {
                IsBuildingPressure = false;
                WrappedProbe.RequestStartMeasurement = true;
            }
            else if ( !IsBuildingPressure ) //Otherwise start the measurement right away
            {
                // While pressure is still building but not yet ready, nothing is requested here.
                // IsBuildingPressure then stays set.
                WrappedProbe.RequestStartMeasurement = true;
            }
        }
        /// <summary>
        /// Stopping is done by clearing the start request flag on the wrapped probe.
        /// </summary>
        public override void StopMeasurement() => WrappedProbe.RequestStartMeasurement = false;

        /// <summary>
        /// This wrapper needs no extra setup or property sync beyond what the configuration
        /// handlers push.
        /// </summary>
        protected override void Init() { }
        protected override void UpdateSerializableAdvancedProbeProperties() { }
        #endregion
    }
}
