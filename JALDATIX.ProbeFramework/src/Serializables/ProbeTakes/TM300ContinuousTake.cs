using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using System.Collections.Generic;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Tewameter take with no values beyond the base TEWL curve and SSWL.
    /// </summary>
    [Serializable]
    public class TM300ContinuousTake : TMBaseContinuousTake<TM300Sample, TM300Configuration>
    {
        public TM300ContinuousTake() : base() { }

        public TM300ContinuousTake(TM300Configuration config) : base(config) { }

        protected override List<ContinuousValueContainer> CreateContinuousMeasurementValueContainers()
        {
            // Adds no containers of its own; the list holds only the base TEWL curve.
            return base.CreateContinuousMeasurementValueContainers();///> No new measurement values added. Currently only TEWL curve & SSWL is needed (checked in base class).
        }

        protected override void UpdateContinuousMeasurements()
        {
            base.UpdateContinuousMeasurements();///> No new measurement values added. Currently only TEWL curve & SSWL is needed (see base class).
        }
    }
}
