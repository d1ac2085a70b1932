using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container;
using System;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes
{
    /// <summary>
    /// Tewameter take that uses only the base TEWL curve and SSWL.
    /// </summary>
    [Serializable]
    public class TMNanoContinuousTake : TMBaseContinuousTake<TMNanoSample, TMNanoConfiguration>
    {
        public TMNanoContinuousTake() : base() { }

        public TMNanoContinuousTake(TMNanoConfiguration config) : base(config) { }


        protected override void UpdateContinuousMeasurements()
        {
            // Adds nothing to the base update, so only TEWLCurve is filled.
            base.UpdateContinuousMeasurements(); ///> No new measurement values added. Currently only TEWL curve & SSWL is needed (see base class).
        }
    }
}
