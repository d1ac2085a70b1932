/*
 * Checks three things: the skin temperature prediction on a synthetic exponential warming curve,
 * its outlier rejection on samples added one at a time, and the standardized TEWL formula against
 * a hand-computed cell resistance.
 */
using System;
using System.Linq;
using CKTMHex_Lib.PredictionTemperature;
using JALDATIX.Algorithms.TMHex;
using Xunit;

namespace CKTMHex_Lib.Tests
{
    public class TewlTests
    {
        [Fact]
        public void PredictSkinTemperature_RecoversEndValueOfAGeneratedCurve()
        {
            // The first model: T = 30 + (34 - 30) * (1 - exp(-0.02 t)), one sample a second.
            var t = Enumerable.Range(0, 20).Select(i => (double)i).ToArray();
            // With rate 0.02 the curve climbs from 30 toward 34. A correct fit recovers the end
            // value 34 with zero residual.
            var T = t.Select(x => 30 + 4 * (1 - Math.Exp(-0.02 * x))).ToArray();

            var prediction = new PredictSkinTemperature(t, T);

            Assert.Single(prediction.T1);
            Assert.Equal(34, prediction.T1[0], 6);
            Assert.Equal(0, prediction.T1Res[0], 6);
            // Only 10 of the 20 generated samples count as valid for the fit.
            Assert.Equal(10, prediction.nValid[0]);
        }

        [Fact]
        public void PredictSkinTemperature_DropsAnOutlierFromTheValidSamples()
        {
            var prediction = new PredictSkinTemperature();
            var start = new DateTime(2026, 1, 1);
            for (int i = 0; i < 12; i++)
            {
                // Alternating plus and minus 0.01 noise keeps the curve from being exact. Sample 5
                // is then raised by 5, which puts it far off the curve.
                double value = 30 + 4 * (1 - Math.Exp(-0.02 * i)) + (i % 2 == 0 ? 0.01 : -0.01);
                prediction.AddValue(start.AddSeconds(i), i == 5 ? value + 5 : value);
            }

            Assert.False(prediction.DataSamples[5].IsValid);
            Assert.True(prediction.DataSamples[11].IsValid);
        }

        [Fact]
        public void StandardizedTewl_IsFluxThroughTheCellResistance()
        {
            // At 25 °C and 1013 hPa the diffusivity is 2.49e-5 m2/s; dry air has no water.
            double resistance = (0.02 + Math.PI * 0.01 / 8) / 2.49e-5;

            // Resistance is (0.02 + π·0.01/8) / 2.49e-5 ≈ 0.023927 / 2.49e-5 ≈ 960.9. The expected
            // value is therefore 3600 / 960.9 × 10 ≈ 37.47, so the result scales with the third
            // argument.
            double tewl = sTEWL.StandardizedTEWL(0.01, 0.02, 10, 25, 25, 0);

            Assert.Equal(3600 / resistance * 10, tewl, 6);
            // At 0 °C and 100 percent, the vapor pressure equals the saturation value of 6.1078
            // hPa.
            Assert.Equal(6.1078, sTEWL.VaporPressureH2O(0, 100), 10);
        }
    }
}
