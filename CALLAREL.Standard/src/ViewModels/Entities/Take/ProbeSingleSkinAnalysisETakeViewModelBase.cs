/*
 * Runs single-shot probe measurements: each usable probe reading becomes one analysis value
 * appended to the current measure point, and the selection then moves to the next point. The
 * generic class switches the probe into Single mode at construction and sends simple-probe,
 * advanced-probe and MDS3000 events to shared handlers. Simple readings are refused once the
 * current point holds 10 measurements. Derived classes supply the conversion from event data to a
 * value and the typed append.
 */
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Services;
using MvvmCross;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// A non-generic version of <see cref="ProbeSingleSkinAnalysisETakeViewModelBase{TProbeWrapper, TAnalysisValueContainer}"/> for setting up a common <see cref="IMvxViewModel"/> solution when using it for an UI.
    /// </summary>
    public abstract class ProbeSingleSkinAnalysisETakeViewModelBase : ProbeSkinAnalysisETakeViewModelBase<ProbeSingleAnalysisETakeBase, SingleValueMeasurePointViewModel, SingleValueMeasurePoint>
    {
        /// <summary>
        /// This adds nothing to the base; it exists so that UIs can bind against one non-generic
        /// type.
        /// </summary>
        protected ProbeSingleSkinAnalysisETakeViewModelBase(ProbeSingleAnalysisETakeBase eTake, AgeGroup ageGroup, ProbeWrapperBase probeWrapper = null, MeasurementTcpClient mds3k = null) : base(eTake, ageGroup, probeWrapper, mds3k)
        {
        }
    }


    /// <summary>
    /// Generic skin analysis with single measurements view model editing a <see cref="ProbeSingleAnalysisETakeBase"/> (derived type of it) with measurements in the shape of <see cref="SingleValueMeasurePoint"/>s.
    /// </summary>
    public abstract class ProbeSingleSkinAnalysisETakeViewModelBase<TProbeWrapper, TAnalysisValueContainer> : ProbeSingleSkinAnalysisETakeViewModelBase where TProbeWrapper : ProbeWrapperBase where TAnalysisValueContainer : class, IAnalysisValueContainer
    {
        #region Constructors
        public ProbeSingleSkinAnalysisETakeViewModelBase(ProbeSingleAnalysisETakeBase eTake, AgeGroup ageGroup, TProbeWrapper probeWrapper = null, MeasurementTcpClient mds3k = null) : base(eTake, ageGroup, probeWrapper, mds3k)
        {
            if (ProbeWrapper != null)
            {
                // The mode is set and read back; a wrapper that cannot stay in Single mode makes
                // construction fail with NotSupportedException.
                ProbeWrapper.CurrentMeasurementMode = JALDATIX.ProbeMeasurementMode.Single;
                if (ProbeWrapper.CurrentMeasurementMode != JALDATIX.ProbeMeasurementMode.Single)
                {
                    throw new System.NotSupportedException(StatusMessages.ProbeDoesntSupportSingleMeasurement);
                }
            }
        }
        #endregion


        #region Event-Handling (Probe/MDS3000)
        protected override void SimpleProbeWrapper_MeasurementEvent(object sender, SimpleProbeMeasurementEventArgsBase e)
        {
            // The shared OnProbeMeasurement runs before the single-measurement handling, for every
            // event.
            OnProbeMeasurement(e);
            HandleSimpleProbeMeasurementEvent(e);
        }
        protected override void AdvancedProbeWrapper_MeasurementEvent(object sender, AdvancedProbeMeasurementEventArgsBase e)
        {
            OnProbeMeasurement(e);
            HandleAdvancedProbeWrapperMeasurementEvent(e);
        }

        /// <summary>
        /// MDS3000 events are dispatched by runtime type; each matching handler runs independently.
        /// </summary>
        protected override void MDS3k_MeasurementReceived(ProbeMeasurementEventArgsBase e)
        {
            OnProbeMeasurement(e);

            if (e is SimpleProbeMeasurementEventArgsBase sp)
            {
                HandleSimpleProbeMeasurementEvent(sp);
            }
            if (e is AdvancedProbeMeasurementEventArgsBase ap)
            {
                HandleAdvancedProbeWrapperMeasurementEvent(ap);
            }
        }

        #region Handling
        /// <summary>
        /// The default returns null, so readings are ignored until a derived class converts them.
        /// </summary>
        protected virtual TAnalysisValueContainer ProvideMeasureValueFromProbeMeasurementEventArgs(SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            return null;
        }

        private void HandleSimpleProbeMeasurementEvent(SimpleProbeMeasurementEventArgsBase eventArgs)
        {
            // Check for the measurement value limit
            if (CurrentMeasurePoint.NumberOfMeasurements >= 10)
            {
                // At the limit the reading is dropped and a notice shown. The probe is not stopped
                // here, so each further reading shows the notice again.
                var informationMessage = string.Format(StatusMessages.FormatText_ReachedMaxNumber, 10, UIText.Label_Measurements);
                Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Info, informationMessage, 5);
                return;
            }

            // Only Measurement events are handled; a null eventArgs yields null and matches no
            // case.
            switch (eventArgs?.MeasurementEventType)
            {
                case SimpleProbeMeasurementEventType.Measurement:

                    var result = ProvideMeasureValueFromProbeMeasurementEventArgs(eventArgs);

                    if (result != null)
                    {
                        // The value is stored and the selection advanced through the shared
                        // helper, which also skips null values.
                        AppendAnalysisValueToCurrentMeasurePointGeneric(result);
                    }
                    break;
            }
        }
        #endregion
        #endregion


        #region Methods for Derived Class
        /// <summary>
        /// Call this function in <see cref="HandleSimpleProbeMeasurementEvent(SimpleProbeMeasurementEventArgsBase)"/> to have the received ImageAnalysisValue be stored in the <see cref="CurrentMeasurePoint"/> of the view model and have the focus/selection advance to the next analysis spot. 
        /// </summary>
        protected void AppendAnalysisValueToCurrentMeasurePointGeneric(TAnalysisValueContainer newAnalysisValue)
        {
            // The value is appended before advancing the selection; reversing the order would
            // store it on the next measure point.
            if (!(newAnalysisValue is null))
            {
                // Add the received analysis values to the current measure point
                AppendAnalysisValueToCurrentMeasurePoint(newAnalysisValue);

                // Goto next measure point
                SelectNextMeasurePoint();
            }
        }
        #endregion


        #region Methods for Implementation ("AppendAnalysisValueToCurrentMeasurePoint" & "HandleAdvancedProbeWrapperMeasurementEvent")
        /// <summary>
        /// Derived classes store the typed value on the current measure point.
        /// </summary>
        public abstract void AppendAnalysisValueToCurrentMeasurePoint(TAnalysisValueContainer newAnalysisValue);

        /// <summary>
        /// The default ignores advanced-probe events; derived classes handle them here.
        /// </summary>
        protected virtual void HandleAdvancedProbeWrapperMeasurementEvent(AdvancedProbeMeasurementEventArgsBase eventArgs)
        {
            // Do stuff in derived class if necessary
        }
        #endregion
    }
}
