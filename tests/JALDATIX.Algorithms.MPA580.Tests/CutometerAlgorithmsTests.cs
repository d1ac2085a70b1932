using System.Collections.Generic;
using JALDATIX.Algorithms.MPA580;
using JALDATIX.Algorithms.MPA580.CutometerModels;
using Xunit;

namespace JALDATIX.Algorithms.MPA580.Tests
{
    public class CutometerAlgorithmsTests
    {
        /// <summary>
        /// One suction of 2 s and a release of 2 s at 100 samples per second: the depth rises
        /// linearly to 1 mm in 0.5 s and holds, then falls linearly to 0.2 mm in 0.5 s and holds.
        /// </summary>
        private static List<CutometerSample> SuctionCurve()
        {
            var samples = new List<CutometerSample>();
            for (int count = 0; count <= 400; count++)
            {
                double depth = count <= 50 ? count / 50d
                    : count <= 200 ? 1d
                    : count <= 250 ? 1d - 0.8 * (count - 200) / 50d
                    : 0.2;
                samples.Add(new CutometerSample { Count = count, Depth = depth, Pressure = count <= 200 ? 450 : 0 });
            }
            return samples;
        }

        [Fact]
        public void Mode1_ComputesRFAndQParametersOfASuctionCurve()
        {
            var algorithms = new CutometerAlgorithms(SuctionCurve(), 1, 2, 2);

            algorithms.ComputeMode1();

            // R0 is the depth at the end of suction, R1 the depth at the end of release.
            Assert.Equal(1.0, algorithms.Rparams.ParamR0);
            Assert.Equal(0.2, algorithms.Rparams.ParamR1);
            Assert.Equal(0.8, algorithms.Rparams.ParamR2.Value, 3);
            Assert.Equal(0.8, algorithms.Rparams.ParamR8.Value, 3);
            // F0: the rectangle 2 s x 1 mm less the sum of the depths of samples 0..200 / 100 (1.755).
            Assert.Equal(0.245, algorithms.Fparams.ParamF0.Value, 4);
            // Q0: off time x depth at the end of suction.
            Assert.Equal(2.0, algorithms.Qparams.ParamQ0);
        }

        [Fact]
        public void Mode2_TakesThePressureAtTheEndOfSuction_NotAtAnEarlierSampleOfTheSameDepth()
        {
            // The pressure rises with the samples, so the depth of 1 mm, first reached at 0.5 s,
            // has a lower pressure there than at the end of suction.
            var samples = SuctionCurve();
            samples.ForEach(s => s.Pressure = s.Count <= 200 ? s.Count : 0);
            var algorithms = new CutometerAlgorithms(samples, 1, 2, 2);

            algorithms.ComputeMode2();

            // R4 relates the pressure at the deepest point to the pressure at the end of suction.
            Assert.Equal(100, algorithms.Rparams.ParamR4);
        }
    }
}
