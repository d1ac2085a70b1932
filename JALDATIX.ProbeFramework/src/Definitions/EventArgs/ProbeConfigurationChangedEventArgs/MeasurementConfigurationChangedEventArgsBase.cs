/*
 * Carries the set of measurement configuration properties that changed in one event. The params
 * constructor lets a caller name zero, one or several property kinds without building a collection
 * first.
 */
using System.Collections.Generic;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;

namespace JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeConfigurationChangedEventArgs
{
    /// <summary>
    /// EventArgs of MeasurementConfigurationChangedEventArgsBase <see cref="IMeasurementConfigurationChangedEventArgs"/>.
    /// </summary>
    public class MeasurementConfigurationChangedEventArgsBase : IMeasurementConfigurationChangedEventArgs
    {
        /// <inheritdoc cref="IMeasurementConfigurationChangedEventArgs.PropertiesChanged"/>
        public IEnumerable<MeasurementConfigurationPropertyType> PropertiesChanged { get; set; }

        /// <summary>
        /// Constructor of <see cref="MeasurementConfigurationChangedEventArgsBase"/>
        /// </summary>
        /// <param name="configurationPropertyType"></param>
        public MeasurementConfigurationChangedEventArgsBase(params MeasurementConfigurationPropertyType[] configurationPropertyType)
        {
            // The caller's array reference is kept as is. A call with no arguments yields an empty
            // array, but an explicit null argument leaves this null.
            PropertiesChanged = configurationPropertyType;
        }
    }
}
