/*
 * Checks how probe wrappers turn scanner results into measurement takes. The cases are a single
 * Corneometer reading, a continuous run ended by its time threshold with its average, robust
 * average and spread, an empty SM815 parameter string, RGB averaging, and the per-side TEWL values
 * of a TM330T take. The bus tests detect a type 16 probe on a SimulatedBus, wrap it in a
 * CM825Wrapper on the detector's Broadcast, and drive it with ProbeScanner.Do.
 */
using System.Linq;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using Hardware;
using JALDATIX.Tests;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.ProbeFramework.Serializables.Structs;
using Xunit;

namespace JALDATIX.ProbeFramework.Tests
{
    public class ProbeMeasurementTests
    {
        private const byte ReedswitchChanged = 0x02;

        [Fact]
        public void SingleMeasurement_TurnsAMeasuredValueIntoAFinishedTake()
        {
            var bus = new SimulatedBus();
            var simulated = bus.Attach(16, 600, 1, 0, 0, 0);
            var broadcast = new Broadcast();
            var corneometer = (Corneometer)new ProbeDetector(broadcast).FindProbes(bus).Single();
            var wrapper = new CM825Wrapper(corneometer, ProbeType.Scientific, new JALDATIX.MPA("simulated", broadcast));
            var measurement = Assert.IsType<CM825SingleMeasurement>(wrapper.CreateMeasurement());

            // With the switch-change bit set, one scan reads raw 600, which on type 16's 0-1000 to
            // 0-99 scale gives 59.4.
            simulated.State = ReedswitchChanged;
            new ProbeScanner(bus, broadcast, new[] { corneometer }, null).Do();

            var take = Assert.Single(measurement.Takes);
            Assert.Equal(59.4, take.Moisture.Value, 6);
            Assert.True(take.IsComplete);
            Assert.Equal(59.4, measurement.MoistureLast.Value, 6);
        }

        [Fact]
        public void ParameterString_OfANewMeasurement_ShowsEmptyValues()
        {
            // With no values yet, both slots stay empty, which leaves two spaces after "Last:".
            Assert.Equal("Sebum => Last:  - Average: ", new SM815SingleMeasurement().ParameterString);
        }

        [Fact]
        public void ContinuousMeasurement_CollectsSamplesUntilTheTimeThreshold()
        {
            var bus = new SimulatedBus();
            var simulated = bus.Attach(16, 500, 1, 0, 0, 0);
            var broadcast = new Broadcast();
            var corneometer = (Corneometer)new ProbeDetector(broadcast).FindProbes(bus).Single();
            var wrapper = new CM825Wrapper(corneometer, ProbeType.Scientific, new JALDATIX.MPA("simulated", broadcast));
            var configuration = wrapper.CurrentConfiguration;
            configuration.CurrentMeasurementMode = ProbeMeasurementMode.Continuous;
            configuration.StopEvent = StopEventType.TimeThreshold;
            configuration.ContinuousTimeThresholdSeconds = 60;
            var measurement = Assert.IsType<CM825ContinuousMeasurement>(wrapper.CreateMeasurement());
            var scanner = new ProbeScanner(bus, broadcast, new[] { corneometer }, null);

            wrapper.StartMeasurement();
            // Raw 500, 510, 490, 500 and an outlier of 900; type 16 maps raw 0-1000 to 0-99.
            foreach (short raw in new short[] { 500, 510, 490, 500, 900 })
            {
                simulated.Raw = raw;
                scanner.Do();
            }
            Assert.True(wrapper.IsMeasuring);
            // The threshold counts from the start of the take: that start is set a minute back
            // instead of waiting a minute.
            var running = measurement.CurrentTake;
            // The property is set through reflection; moving the start 60 s back makes the 60 s
            // threshold due at the next scans.
            typeof(ProbeTakeBase).GetProperty(nameof(ProbeTakeBase.TimeOfMeasurement)).SetValue(running, running.TimeOfMeasurement.AddSeconds(-60));
            simulated.Raw = 500;
            // After these two scans the test expects six samples, the sixth read at raw 500, and
            // the measurement to have stopped.
            scanner.Do();
            scanner.Do();

            Assert.False(wrapper.IsMeasuring);
            var take = Assert.Single(measurement.Takes);
            var moisture = take.MoistureValueContainer;
            Assert.Equal(6, moisture.NumberValues);
            // Raws 510 and 490 scale to 50.49 and 48.51, so the expected 50.5 and 48.5 require the
            // values to be kept to one decimal; the mean is 336.6 / 6 = 56.1.
            Assert.Equal((49.5 * 3 + 50.5 + 48.5 + 89.1) / 6, moisture.AverageValue.Value, 6);
            // The 89.1 outlier pulls the plain mean up to 56.1, while the robust average must stay
            // near the five values around 49.5.
            Assert.InRange(moisture.RobustAverageValue.Value, 49.0, 50.5);
            Assert.Equal(89.1 - 48.5, moisture.SpreadValue.Value, 6);
        }

        [Fact]
        public void RGBAverage_OfBrightReadings_IsTheirMean()
        {
            // As the colour measurements average: the readings summed, then divided by the readings.
            var readings = Enumerable.Repeat(new RGBValues(120, 200, 90), 3).ToList();

            // Green sums to 600 over the three readings, above 255, so the mean comes back as 200
            // only if the sum is not cut to a byte on the way.
            Assert.Equal(new RGBValues(120, 200, 90), readings.Aggregate((a, b) => a + b) / readings);
        }

        [Fact]
        public void TM330TContinuousTake_KeepsEachSideApart()
        {
            var take = new TM330TContinuousTake(new TM330TConfiguration());
            // Side A loses 10, side B 20 and side C 30 g/(m2 h) in both samples.
            for (int i = 0; i < 2; i++)
                take.AppendSample(new TM330TSample(10, 30, 31, 40, 50, 20, 30, 31, 40, 50, 30, 30, 31, 40, 50));

            Assert.Equal(new double?[] { 20, 20 }, take.TEWLContainerB.Values);
            Assert.Equal(new double?[] { 30, 30 }, take.TEWLContainerC.Values);
            Assert.Equal(Tewameter.GetSSWLPerSec(new[] { 30.0, 30.0 }), take.SSWL_C.Value, 9);
        }
    }
}
