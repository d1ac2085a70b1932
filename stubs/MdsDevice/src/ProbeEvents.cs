// Stand-in for the MDS 3000 measurement device: the measurement events a probe sends on its turn, carrying the values given at start.
using System;
using System.Collections.Generic;
using System.Linq;
using CALLAREL.Standard.Definitions.Constants;
using JALDATIX;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.DTO;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;

namespace MdsDevice
{
    /// <summary>
    /// A single-shot probe sends one Measurement per value. A probe that measures a run (TM 300,
    /// SM 815, CTMini) sends the first value with the run's start, the others as its ticks, and the
    /// last one again with its end. Numbers a sample needs but that were not given are 0.
    /// </summary>
    internal static class ProbeEvents
    {
        private enum Phase { Start, Tick, End }

        private static readonly SimpleProbeMeasurementEventType[] ContinuousTypes =
            { SimpleProbeMeasurementEventType.ContinuousMeasurementStarted, SimpleProbeMeasurementEventType.Measurement, SimpleProbeMeasurementEventType.ContinuousMeasurementEnded };

        private static readonly AdvancedProbeMeasurementEventType[] AdvancedTypes =
            { AdvancedProbeMeasurementEventType.MeasurementStarted, AdvancedProbeMeasurementEventType.MeasurementTick, AdvancedProbeMeasurementEventType.MeasurementEnded };

        public static IEnumerable<MeasurementEventArgsDTOBase> Of(string probe, List<double[]> values)
        {
            const SimpleProbeMeasurementEventType measurement = SimpleProbeMeasurementEventType.Measurement;
            switch (probe)
            {
                case ApplicationConstants.CM_825_PROBE_ID:
                    return values.Select(v => Stamp(new CM825MeasurementEventArgsDTO { MeasurementEventType = measurement, MeasuredSample = new CM825Sample(At(v, 0)) }));
                case ApplicationConstants.MX_18_PROBE_ID:
                    return values.Select(v => Stamp(new MX18MeasurementEventArgsDTO { MeasurementEventType = measurement, MeasuredSample = new MX18Sample(At(v, 0), At(v, 1)) }));
                case ApplicationConstants.ST_500_PROBE_ID:
                    return values.Select(v => Stamp(new ST500MeasurementEventArgsDTO { MeasurementEventType = measurement, MeasuredSample = new ST500Sample(At(v, 0)) }));
                case ApplicationConstants.PH_905_PROBE_ID:
                    return values.Select(v => Stamp(new PH905MeasurementEventArgsDTO { MeasurementEventType = measurement, MeasuredSample = new PH905Sample(At(v, 0)) }));
                case ApplicationConstants.TM_300_PROBE_ID:
                    return Run(values).Select(p => Stamp(new TM300MeasurementEventArgsDTO { MeasurementEventType = ContinuousTypes[(int)p.Phase], MeasuredSample = new TM300Sample(At(p.Values, 0), At(p.Values, 1), At(p.Values, 2), At(p.Values, 3), At(p.Values, 4)) }));
                case ApplicationConstants.SM_815_PROBE_ID:
                    return Run(values).Select(p => Stamp(new SM815MeasurementEventArgsDTO { MeasurementEventType = AdvancedTypes[(int)p.Phase], MeasuredSample = new SM815Sample(At(p.Values, 0)) }));
                case ApplicationConstants.CUTOMETER_DUO_PROBE_ID:
                    return Run(values).Select(p => Stamp(new CTMiniMeasurementEventArgsDTO { MeasurementEventType = AdvancedTypes[(int)p.Phase], MeasuredSample = new CTMiniSample(At(p.Values, 0), At(p.Values, 1), (int)At(p.Values, 2)) }));
                default:
                    return Enumerable.Empty<MeasurementEventArgsDTOBase>();
            }
        }

        private static IEnumerable<(Phase Phase, double[] Values)> Run(List<double[]> values)
        {
            for (int i = 0; i < values.Count; i++)
            {
                yield return (i == 0 ? Phase.Start : Phase.Tick, values[i]);
            }
            yield return (Phase.End, values[values.Count - 1]);
        }

        private static double At(double[] values, int index) => index < values.Length ? values[index] : 0;

        /// <summary>
        /// The probe lies on the skin (reed switch active) and the measurement is OK.
        /// </summary>
        private static T Stamp<T>(T dto) where T : MeasurementEventArgsDTOBase
        {
            dto.TimeStamp = DateTime.Now;
            dto.ProbeState = new ProbeState(0x05);
            return dto;
        }
    }
}
