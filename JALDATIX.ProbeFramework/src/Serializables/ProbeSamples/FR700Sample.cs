/*
 * Wraps one friction reading in a settable property; the implicit base constructor stamps the
 * measurement time.
 */
using System;
using JALDATIX.Standard.Serializables;

namespace JALDATIX.ProbeFramework.Serializables.ProbeSamples
{
    [System.Serializable]
    public class FR700Sample : ProbeSampleBase
    {
        public double FrictioValue { get; set; }

        public FR700Sample (double frictioValue)
        {
            FrictioValue = frictioValue;
        }
    }
}
