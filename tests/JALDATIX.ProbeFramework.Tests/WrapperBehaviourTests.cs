/*
 * Checks wrapper-level behaviour: a probe error reaching the wrapper's ErrorEvent as a named code,
 * and the measurement mode choosing both the measurement type and the probe's continuous flag. It
 * also covers the view model factory wrapping a CutometerMini and the FR700 configuration reset.
 * xUnit builds a new instance for each test, so the bus and broadcast fields start out empty every
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using Hardware;
using JALDATIX.Tests;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeMeasurements;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using Xunit;

namespace JALDATIX.ProbeFramework.Tests
{
    public class WrapperBehaviourTests
    {
        private readonly SimulatedBus bus = new SimulatedBus();
        private readonly Broadcast broadcast = new Broadcast();

        /// <summary>
        /// Attaches a type 16 probe, lets the detector address it through the shared broadcast, and
        /// wraps the detected Corneometer in a CM825Wrapper on that same broadcast, so the
        /// scanner's events and the wrapper share one Broadcast.
        /// </summary>
        private CM825Wrapper Corneometer(out SimulatedBus.SimulatedProbe simulated, out Corneometer probe)
        {
            simulated = bus.Attach(16, 500, 1, 0, 0, 0);
            probe = (Corneometer)new ProbeDetector(broadcast).FindProbes(bus).Single();
            return new CM825Wrapper(probe, ProbeType.Scientific, new JALDATIX.MPA("simulated", broadcast));
        }

        [Fact]
        public void ProbeError_ReachesTheWrappersErrorEvent()
        {
            var wrapper = Corneometer(out var simulated, out var probe);
            var errors = new List<ProbeErrorEventArgsBase>();
            wrapper.ErrorEvent += (s, e) => errors.Add(e);
            simulated.State = 0x40;
            simulated.Error = 14;

            new ProbeScanner(bus, broadcast, new[] { probe }, null).Do();

            // Error byte 14 on the bus is expected to arrive as CM825_PressedTooQuickly.
            Assert.Equal(ProbeErrorCode.CM825_PressedTooQuickly, Assert.Single(errors).ErrorCode);
        }

        [Fact]
        public void ConfigurationChange_SwitchesBetweenSingleAndContinuous()
        {
            var wrapper = Corneometer(out _, out var probe);

            wrapper.CurrentMeasurementMode = ProbeMeasurementMode.Continuous;
            Assert.IsType<CM825ContinuousMeasurement>(wrapper.CreateMeasurement());
            // Switching the mode is expected to set the probe's continuous flag as well as the
            // measurement type, and to clear it again on the way back.
            Assert.True(probe.IsContinuousMeasurement);

            wrapper.CurrentMeasurementMode = ProbeMeasurementMode.Single;
            Assert.IsType<CM825SingleMeasurement>(wrapper.CreateMeasurement());
            Assert.False(probe.IsContinuousMeasurement);
        }

        [Fact]
        public void CutometerMini_IsConvertedIntoAViewModel()
        {
            var probe = new CutometerMini(bus, 0, "CutometerMini", "0001", "1.0", 0xA1);
            var factory = typeof(CTMiniWrapper).Assembly.GetType("CutometerAnalysis.ProbeViewModelFactory");

            // The factory is found by name and invoked statically, with the probe array and an MPA
            // on the test's broadcast as its arguments.
            var viewModels = (List<IProbeWrapperViewModel>)factory.GetMethod("WrapAndConvertProbes").Invoke(null, new object[] { new[] { probe }, new JALDATIX.MPA("simulated", broadcast) });

            Assert.Equal(ProbeModel.CutometerMini, Assert.Single(viewModels).ProbeModel);
        }

        [Fact]
        public void FR700ConfigurationReset_RestoresRotationSpeedAndDelay()
        {
            var configuration = new FR700Configuration { RotationSpeed = 120, MeasurementDelaySeconds = 10 };

            configuration.ResetToDefault();

            Assert.Equal(60, configuration.RotationSpeed);
            // MeasurementDelaySeconds was 10 before the reset; afterwards the delay is expected to
            // be switched off.
            Assert.False(configuration.UseMeasurementDelay);
        }
    }
}
