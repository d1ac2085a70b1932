/*
 * Event data for ProbeConfigurationChangedEvent, naming the changed configuration properties with
 * the same element type that IProbeConfiguration.Difference returns.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using System.Collections.Generic;

namespace JALDATIX.ProbeFramework.Interfaces.EventArgs
{
    public interface IMeasurementConfigurationChangedEventArgs
    {
        IEnumerable<MeasurementConfigurationPropertyType> PropertiesChanged { get; set; }
    }
}
