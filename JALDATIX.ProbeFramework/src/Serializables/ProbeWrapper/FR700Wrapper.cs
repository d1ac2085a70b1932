/*
 * Adapts a Frictiometer device to the simple-probe wrapper base and keeps the device's rotation
 * speed in step with its configuration. Construction sets a default FR700Configuration, and each
 * measurement becomes an FR700Sample from its first value. When the configuration reports changed
 * properties, the base class handles the change first. Then a change of FR700RotationSpeed is
 * pushed to the device through SetSpeed.
 */
#region Using directives

using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

using System;

#endregion

namespace JALDATIX.ProbeFramework.Serializables.ProbeWrapper
{
    [Serializable]
    [System.ComponentModel.DescriptionAttribute("Frictiometer")]
    public class FR700Wrapper : SimpleProbeWrapperBase<Frictiometer, FR700Configuration, FR700Sample, FR700MeasurementEventArgs, SimpleProbeCalibrationEventArgsBase>
    {
        #region Public properties

        public override ProbeModel ProbeModel => ProbeModel.Frictiometer;

        #endregion

        #region Constructors

        public FR700Wrapper(Frictiometer frictiometer, ProbeType type, MPA mpa) : base(frictiometer, type, mpa)
        {
            // Runs after the base constructor, so the speed handler below always finds an
            // FR700Configuration to read from.
            CurrentConfiguration = new FR700Configuration();
        }

        #endregion

        #region Protected methods

        protected override ProbeErrorCode? GetProbeErrorCode(ProbeErrorEventArgs e)
        {
            // Only codes 6, 10 and 11 are translated; every other number returns null.
            switch (e.Error.ErrorCode)
            {
                case 6:
                    // ERROR_FR700_BLOCKED_MOTOR
                    return ProbeErrorCode.FR700_MotorBlocked;
                case 10:
                    // ERROR_FR700_UNDERCURRENT,
                    return ProbeErrorCode.FR700_UnderCurrent;
                case 11:
                    // ERROR_FR700_OVERCURRENT,
                    return ProbeErrorCode.FR700_OverCurrent;
                default:
                    return null;
            }
        }

        protected override FR700Sample AssembleProbeSample(SimpleProbeMeasureValueEventArgs e)
        {
            // Builds the sample from Value[0] only, so Value must hold at least one entry.
            return new FR700Sample(e.MeasureValue.Value[0]);
        }

        protected override void CurrentConfiguration_ProbeConfigurationChangedEvent(object sender, Interfaces.EventArgs.IMeasurementConfigurationChangedEventArgs e)
        {
            // Calls the base handler before any device update, so the base class sees each change
            // first.
            base.CurrentConfiguration_ProbeConfigurationChangedEvent(sender, e);

            // Each changed property maps to an action, but only FR700RotationSpeed has one. Every
            // other property maps to null and is skipped by the null-conditional invoke. If the
            // speed appears twice in PropertiesChanged, SetSpeed is called twice.
            foreach (var property in e.PropertiesChanged)
            {
                Action action = property switch
                {
                    MeasurementConfigurationPropertyType.FR700RotationSpeed => () =>
                    {
                        // Reads RotationSpeed from CurrentConfiguration when the action runs, so
                        // the device gets the configuration's current value, not a value carried
                        // in the event.
                        WrappedProbe.SetSpeed(CurrentConfiguration.RotationSpeed);
                    }

                    ,
                    _ => null,
                };

                action?.Invoke();
            }
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationMeasurementArgs(CalibrationMeasurementEventArgs e)
        {
            throw new NotImplementedException();
        }

        protected override SimpleProbeCalibrationEventArgsBase AssembleCalibrationResultArgs(CalibrationResultEventArgs e)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
