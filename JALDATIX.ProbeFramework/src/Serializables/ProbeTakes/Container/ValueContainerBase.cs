/*
 * Gives every value container a measurement unit, None by default. The setter is internal, so code
 * outside this assembly can only choose the unit at construction.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container
{
    [System.Serializable]
    public abstract class ValueContainerBase
    {
        public MeasurementValueUnit Unit { get; internal set; }

        public ValueContainerBase(MeasurementValueUnit unit = MeasurementValueUnit.None)
        {
            Unit = unit;
        }
    }
}
