using System;
using System.Collections.Generic;
using System.Reflection;
using CKTMHex_Lib.PredictionTemperature;
using JALDATIX.Tests;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using Xunit;

namespace JALDATIX.ProbeFramework.Tests
{
    public class TewameterHexTests
    {
        [Fact]
        public void TMHexWrapper_PredictsTheSkinTemperatureOfAWarmingProbe()
        {
            var broadcast = new Broadcast();
            var probe = new TewameterHex(new SimulatedBus(), 0, "TewameterHex", "0001", "1.0", 0xA1);
            var wrapper = new TMHexWrapper(probe, ProbeType.Scientific, new JALDATIX.MPA("simulated", broadcast));
            var samples = new List<TMHexSample>();
            wrapper.MeasurementEvent += (s, e) => samples.Add(e.MeasuredSample);

            // The predictor counts the seconds of a value from its time zero; setting that zero
            // back places each value at its second of the warming without waiting for it.
            var predictor = typeof(TMHexWrapper).GetField("_predictSkinTemperature", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
            var timeZero = typeof(PredictSkinTemperature).GetField("t_start_", BindingFlags.NonPublic | BindingFlags.Instance);

            // The skin under the probe warms from 30 °C towards 34 °C with the inverse time
            // constant of the predictor's second model, a value every 10 s.
            for (int i = 0; i < 12; i++)
            {
                double t = 10 * i;
                timeZero.SetValue(predictor, DateTime.Now.AddSeconds(-t));
                var value = new ProbeMeasureValueTMHex { TEWL = 10, TSkin = 30 + 4 * (1 - Math.Exp(-0.0165371258475277 * t)), TAmbient = 22, rHSkin = 60, rHAmbient = 45, cH2OSkin = 18 };
                broadcast.OnProbeMeasurement(probe, value);
            }

            Assert.Equal(12, samples.Count);
            // The predictor needs ten samples before it fits; until then no skin temperature is given.
            Assert.Null(samples[8].TemperatureSkin);
            Assert.InRange(samples[11].TemperatureSkin.Value.Celsius, 33.5, 34.5);
            Assert.True(samples[11].STEWL > 0);
        }
    }
}
