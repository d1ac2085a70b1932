/*
 * Reduces a list of CTMiniSample readings to one ratio, total penetration depth over total
 * pressure, and leaves it null when there are no samples.
 */
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.ProbeFramework.Serializables.Models
{
    public class CutometerMiniResults
    {
        public double? ElasticityIndex
        {
            get; set;
        }

        public CutometerMiniResults(List<CTMiniSample> samples, double offset)
        {
            if (samples == null || samples.Count == 0)
            {
                ElasticityIndex = null;
                return;
            }

            var depthSum = samples.Sum(s => s.PenetrationDepthMillimeters);
            var pressureSum = samples.Sum(s => s.PressureMbar);

            // A zero pressure total also yields null, so the division below never divides by zero.
            if (pressureSum == 0)
            {
                ElasticityIndex = null;
                return;
            }

            ElasticityIndex = depthSum / pressureSum;
        }
    }
}
