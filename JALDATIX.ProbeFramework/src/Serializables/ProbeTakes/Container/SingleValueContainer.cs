/*
 * Wraps one fixed reading of a value type; the non-generic class carries only the unit.
 */
using System;
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container
{
    [System.Serializable]
    public class SingleValueContainer : ValueContainerBase
    {
        public SingleValueContainer(MeasurementValueUnit unit = MeasurementValueUnit.None) : base(unit) { }
    }

    [System.Serializable]
    public class SingleValueContainer<T> : SingleValueContainer where T : struct
    {
        public T Value { get; private set; }

        /// <summary>
        /// Calls base() with no unit, so Unit is None; only code in the same assembly can change it
        /// through the internal setter.
        /// </summary>
        public SingleValueContainer(T value) : base()
        {
            Value = value;
        }
    }
}
