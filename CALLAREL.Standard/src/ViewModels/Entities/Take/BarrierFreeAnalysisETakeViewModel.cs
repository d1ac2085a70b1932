/*
 * Turns barrier probe readings into stored values for a free-form barrier analysis take. Each
 * simple probe event is mapped to a container that holds a TEWL index. The base class collects
 * these containers and hands them to the list setter, which appends their plain numbers to the
 * current measure point. The defining-value setter appends a single number the same way. The
 * analysis counts as complete once any measure point holds data.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using ProbeMeasurementEventArgs = JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Mvx;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using static MvvmCross.Mvx;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public class BarrierFreeAnalysisETakeViewModel : ProbeContinuousSkinAnalysisETakeViewModelBase<TM300Wrapper, BasicAnalysisValueContainer>
    {
        #region ViewModelBase

        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Barrier;

        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        public BarrierFreeAnalysisETakeViewModel(
            BarrierAnalysisETake eTake,
            AgeGroup ageGroup,
            TM300Wrapper tm300wrapper = null,
            MeasurementTcpClient? mds3k = null)
            : base(eTake, ageGroup, tm300wrapper, mds3k)
        {
            // Sets the inherited value limit to 20 and a 20-second countdown, after the base
            // constructor has run.
            _maxValues = 20;
            SetCountdown(TimeSpan.FromSeconds(20));
        }


        protected override BasicAnalysisValueContainer ProvideMeasureValueFromProbeMeasurementEventArgs(ProbeMeasurementEventArgs.SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            // Only TMBaseMeasurementEventArgs that carry a sample produce a value; other event
            // args, or a null sample, return null.
            if (eventArgs is TMBaseMeasurementEventArgs tmEventArgs)
            {
                var sample = tmEventArgs.MeasuredSample;

                if (sample is not null)
                {
                    // The raw TEWL reading goes through the helper before it is wrapped, so the
                    // stored values are indices and not raw readings.
                    double wert = ProbeValueHelper.TEWLToTEWLIndex(sample.TewameterValues.TEWL);

                    return new(wert);
                }

            }

            return null;
        }

        protected override ContinuousValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            // The interpretation range is looked up for the probe category, the barrier
            // interpretation, the age group and the physical point, so each point gets its own
            // range.
            MeasurementInterpretationRange ir = InterpretationsHelper.GetInterpretation(InterpretationCategory.Probe, SkinTypeInterpretation.Barrier, ageGroup, physicalMeasurePoint);

            return new(SkinAnalysisType, ir, physicalMeasurePoint, 5, visualMeasurePoint);
        }

        public override void SetAnalysisValuesForCurrentContinuousMeasurePoint(List<BasicAnalysisValueContainer> newAnalysisValues)
        {
            // Only the numeric Value of each container is passed on; with no current measure point
            // the call does nothing.
            CurrentMeasurePoint?.AppendValues(newAnalysisValues.Select(c => c.Value).ToList());
        }

        public override void SetDefiningValueForCurrentContinuousMeasurePoint(double value)
        {
            CurrentMeasurePoint?.AppendDefiningValue(value);
        }

        #endregion
    }
}
