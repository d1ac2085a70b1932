/*
 * Gives continuous probe configurations a serializable abstract base whose Difference reports the
 * same property types as its parent and adds none of its own.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.ProbeConfigurations
{
    [Serializable]
    public abstract class ContinuousProbeConfigurationBase : ProbeConfigurationBase
    {
        public override IEnumerable<MeasurementConfigurationPropertyType> Difference(IProbeConfiguration other)
        {
            var parentDifference = base.Difference(other);
            // Concat onto an empty sequence adds nothing, so callers get the parent's differences
            // unchanged; the result is deferred and runs when enumerated.
            return Enumerable.Empty<MeasurementConfigurationPropertyType>().Concat(parentDifference);
        }
    }
}
