/*
 * Checks the Cutometer's MPA580 Mode 1 analysis twice on the same synthetic suction curve. The
 * first test runs end to end, raising cutometer events on a Broadcast that an MPA580Wrapper is
 * built on. The second calls the computation directly through reflection, with samples already in
 * the algorithms' form. Both expect the same R and Q parameters, so a difference between them
 * points at how the wrapper turns events into samples.
 */
using System.Collections.Generic;
using System.Linq;
using Hardware;
using JALDATIX.Tests;
using JALDATIX.Algorithms.MPA580.CutometerModels;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.Models;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using Xunit;

namespace JALDATIX.ProbeFramework.Tests
{
    public class CutometerMeasurementTests
    {
        [Fact]
        public void MPA580Measurement_TurnsASuctionCurveIntoRFAndQParameters()
        {
            var bus = new SimulatedBus();
            bus.Attach(4, 0, 1, 0, 0, 0);
            var broadcast = new Broadcast();
            var cutometer = (Cutometer)new ProbeDetector(broadcast).FindProbes(bus).Single();
            var wrapper = new MPA580Wrapper(cutometer, ProbeType.Scientific, new JALDATIX.MPA("simulated", broadcast));
            var round = wrapper.CurrentConfiguration.Mode1Configuration;
            round.OnTimeSeconds = 2;
            round.OffTimeSeconds = 2;
            round.NumberOfCycles = 1;
            var measurement = Assert.IsType<MPA580ContinuousMeasurement>(wrapper.CreateMeasurement());

            // One suction of 2 s and a release of 2 s at 100 samples per second: the skin rises to
            // 1 mm in 0.5 s and holds, then falls to 0.2 mm in 0.5 s and holds.
            broadcast.OnCutoMeasurement(new CutometerMeasurementEventArgs(0.0) { Probe = cutometer });
            for (int count = 0; count <= 400; count++)
            {
                // Worked example: count 225 lies in the falling part, giving 1 - 0.8 * 25 / 50 =
                // 0.6 mm; pressure is 450 up to count 200 and 0 after it.
                double depth = count <= 50 ? count / 50d : count <= 200 ? 1d : count <= 250 ? 1d - 0.8 * (count - 200) / 50d : 0.2;
                broadcast.OnCutoMeasurement(new CutometerMeasurementEventArgs(count, count <= 200 ? 450 : 0, depth, new ProbeState(0), new List<byte>()) { Probe = cutometer });
            }
            // The start event before the loop and this End step bracket the 401 samples of the
            // take.
            broadcast.OnCutoMeasurement(new CutometerMeasurementEventArgs { step = CutometerMeasurementEventArgs.StepType.End, Probe = cutometer });

            var results = Assert.Single(measurement.Takes).CutometerResults;
            // The expected values match the curve's peak of 1 mm, its final depth of 0.2 mm and
            // the 0.8 mm between them.
            Assert.Equal(1.0, results.RParameter0);
            Assert.Equal(0.2, results.RParameter1);
            Assert.Equal(0.8, results.RParameter2.Value, 3);
            Assert.Equal(2.0, results.QParameter0);
        }

        [Fact]
        public void Mode1OnConvertedSamples_HandsBackTheRFAndQParameters()
        {
            // The suction curve above, already in the algorithms' sample form.
            var samples = Enumerable.Range(0, 401).Select(count => new CutometerSample
            {
                Depth = count <= 50 ? count / 50d : count <= 200 ? 1d : count <= 250 ? 1d - 0.8 * (count - 200) / 50d : 0.2,
                Pressure = count <= 200 ? 450 : 0,
                Count = count
            }).ToList();
            // The class is looked up by name in the assembly that holds MPA580Wrapper.
            var computation = typeof(MPA580Wrapper).Assembly.GetType("CutometerAnalysis.CutometerComputation");
            // The fifth argument is cast to byte because reflection does not narrow an int to a
            // byte parameter; the last slot starts as null and is filled by the call, as Invoke
            // writes out and ref results back into the array.
            var arguments = new object[] { samples, 2, 2, 400, (byte)1, 2000, null };

            var results = (CutometerResults)computation.GetMethod("ApplyMode1Results").Invoke(null, arguments);

            Assert.Equal(1.0, results.RParameter0);
            Assert.Equal(0.8, results.RParameter2.Value, 3);
            Assert.Equal(2.0, results.QParameter0);
            Assert.NotNull(arguments[6]);
        }
    }
}
