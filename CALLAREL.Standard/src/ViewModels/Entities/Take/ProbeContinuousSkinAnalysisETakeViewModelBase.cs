/*
 * Runs continuous probe measurements. A run of probe readings is collected into a live list, and a
 * progress value compares elapsed time with a countdown. When the run ends, the values are stored
 * on the current measure point only if exactly _maxValues arrived. The non-generic class holds the
 * live state and the countdown. The generic class forces the probe into Random mode and routes
 * simple-probe, advanced-probe and MDS3000 events into one handler. That handler expects
 * ContinuousMeasurementStarted first, then Measurement events, then ContinuousMeasurementEnded,
 * which commits or cancels the run and advances to the next measure point.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Services;
using MvvmCross;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.Localization;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using System.Collections.Generic;
using System.Linq;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// A non-generic version of <see cref="ProbeContinuousSkinAnalysisETakeViewModelBase{TProbeWrapper, TAnalysisValueContainer}"/> for setting up a common <see cref="IMvxViewModel"/> solution when using it for an UI.
    /// </summary>
    public abstract class ProbeContinuousSkinAnalysisETakeViewModelBase : ProbeSkinAnalysisETakeViewModelBase<ProbeContinuousAnalysisETakeBase, ContinuousValueMeasurePointViewModel, ContinuousValueMeasurePoint>
    {
        /// <summary>
        /// This is the number of values a run must deliver and also the countdown length in
        /// seconds: with 10 the constructor sets a 10 s countdown. The limit checks on
        /// NumberOfMeasurements use a literal 10 rather than this field.
        /// </summary>
        protected int _maxValues = 10;

        #region Properties
        public bool IsMeasuring
        {
            get => _isMeasuring;
            // The setter is internal, so only this assembly can flip the state; SetProperty raises
            // the change notification.
            internal set => SetProperty(ref _isMeasuring, value);
        }
        private bool _isMeasuring;

        public List<IAnalysisValueContainer> LiveValueContainers
        {
            get => _liveValueContainers;
            set => SetProperty(ref _liveValueContainers, value);
        }
        /// <summary>
        /// This stays null until a ContinuousMeasurementStarted event assigns a new list, so
        /// AddLiveMeasurementValue requires a run to have started.
        /// </summary>
        private List<IAnalysisValueContainer> _liveValueContainers;


        /// <summary>
        /// A new list is built on every read by projecting each container's DefiningValue; it is
        /// null when LiveValueContainers is null.
        /// </summary>
        public List<double> LiveMeasurementValues
        {
            get
            {
                return LiveValueContainers?.Select(c => c.DefiningValue).ToList();
            }
        }


        public double MeasuringProgress
        {
            get => _measuringProgress;
            set => SetProperty(ref _measuringProgress, value);
        }
        private double _measuringProgress;
        #endregion


        #region Constructors
        protected ProbeContinuousSkinAnalysisETakeViewModelBase(ProbeContinuousAnalysisETakeBase eTake, AgeGroup ageGroup, ProbeWrapperBase probeWrapper = null, MeasurementTcpClient mds3k = null) : base(eTake, ageGroup, probeWrapper, mds3k)
        {
            // Set-up some values for measurement based on the countdown value and selected rate
            SetCountdown(System.TimeSpan.FromSeconds(_maxValues));
        }
        #endregion


        #region Methods for Implementation ("AddLiveMeasurementValue" & "MeasurementCanceled")
        /// <summary>
        /// The list is changed in place, so SetProperty cannot notify. Both properties are raised
        /// by hand because LiveMeasurementValues is derived from the containers.
        /// </summary>
        protected void AddLiveMeasurementValue(IAnalysisValueContainer measurementValue)
        {
            LiveValueContainers.Add(measurementValue);

            RaisePropertyChanged(() => LiveValueContainers);
            RaisePropertyChanged(() => LiveMeasurementValues);
        }

        protected virtual void MeasurementCanceled()
        {
            // Do stuff in derived classes if necessary
        }
        #endregion


        #region Countdown related Methods
        private System.DateTime _startedCountdown;
        private System.TimeSpan _countdownTimeSpan;

        /// <summary>
        /// This only stores the length; StartCountdown must run before TickCountdown gives
        /// meaningful progress.
        /// </summary>
        protected void SetCountdown(System.TimeSpan timeSpan)
        {
            _countdownTimeSpan = timeSpan;
        }
        /// <summary>
        /// The start time is taken from the local clock; TickCountdown measures against it.
        /// </summary>
        protected void StartCountdown()
        {
            // Set the progress back to zero
            MeasuringProgress = 0;

            // Remember when the countdown started
            _startedCountdown = System.DateTime.Now;
        }
        protected void TickCountdown()
        {
            // Progress only moves while a run is active; ticks outside a run leave it unchanged.
            if (IsMeasuring)
            {
                var runningTime = System.DateTime.Now - _startedCountdown;
                // Progress is elapsed milliseconds divided by the countdown length: with 10 s and
                // 4 s elapsed, 1/10000 × 4000 = 0.4. The value is not clamped, so after 12 s it
                // reads 1.2.
                MeasuringProgress = 1d / _countdownTimeSpan.TotalMilliseconds * runningTime.TotalMilliseconds;
            }
        }
        protected void EndCountdown()
        {
            // Progress is forced to complete whatever the elapsed time, including for canceled
            // runs.
            MeasuringProgress = 1;
        }
        #endregion
    }


    /// <summary>
    /// Generic skin analysis with continuous measurements view model editing a <see cref="ProbeContinuousAnalysisETakeBase"/> (derived type of it) with measurements in the shape of <see cref="ContinuousValueMeasurePoint"/>s.
    /// </summary>
    public abstract class ProbeContinuousSkinAnalysisETakeViewModelBase<TProbeWrapper, TAnalysisValueContainer> : ProbeContinuousSkinAnalysisETakeViewModelBase where TProbeWrapper : ProbeWrapperBase where TAnalysisValueContainer : class, IAnalysisValueContainer
    {
        #region Properties
        /// <summary>
        /// This hides the base property with a typed view. Each read builds a new list by casting
        /// every stored item, so the base list must not be null and must hold only
        /// TAnalysisValueContainer instances.
        /// </summary>
        public new List<TAnalysisValueContainer> LiveValueContainers
        {
            get
            {
                var list = new List<TAnalysisValueContainer>();
                foreach (var item in base.LiveValueContainers)
                {
                    list.Add((TAnalysisValueContainer)item);
                }

                return list;
            }
            // The collection expression copies the values into a new untyped list; assigning a new
            // reference lets SetProperty raise the notification.
            set => base.LiveValueContainers = [.. value];
        }
        #endregion


        #region Constructors
        public ProbeContinuousSkinAnalysisETakeViewModelBase(ProbeContinuousAnalysisETakeBase eTake, AgeGroup ageGroup, TProbeWrapper probeWrapper = null, MeasurementTcpClient mds3k = null) : base(eTake, ageGroup, probeWrapper, mds3k)
        {
            // Ensure the probe is set to Random measurement mode
            if (ProbeWrapper != null)
            {
                // The mode is set and then read back; if the wrapper keeps another mode,
                // construction fails with NotSupportedException.
                ProbeWrapper.CurrentMeasurementMode = JALDATIX.ProbeMeasurementMode.Random;
                if (ProbeWrapper.CurrentMeasurementMode != JALDATIX.ProbeMeasurementMode.Random)
                {
                    throw new System.NotSupportedException(StatusMessages.ProbeDoesntSupportContinuousMeasurement);
                }
            }
        }
        #endregion


        #region Event-Handling (Probe/MDS3000)
        /// <summary>
        /// The shared OnProbeMeasurement runs before the continuous-specific handling, for every
        /// event.
        /// </summary>
        protected override void SimpleProbeWrapper_MeasurementEvent(object sender, SimpleProbeMeasurementEventArgsBase e)
        {
            OnProbeMeasurement(e);
            HandleSimpleProbeMeasurementEvent(e);
        }
        protected override void AdvancedProbeWrapper_MeasurementEvent(object sender, AdvancedProbeMeasurementEventArgsBase e)
        {
            OnProbeMeasurement(e);
            HandleAdvancedProbeWrapperMeasurementEvent(e);
        }

        /// <summary>
        /// MDS3000 events can be of either kind; the two type checks are independent, so each
        /// matching handler runs.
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
        /// This stops the probe only when the live count equals _maxValues exactly, and only for a
        /// SimpleProbeWrapperBase; other wrapper types keep running.
        /// </summary>
        private void HandleTenMeasurementAcquired()
        {
            if (LiveValueContainers.Count == _maxValues)
            {
                if (ProbeWrapper is SimpleProbeWrapperBase simpleProbeWrapper)
                {
                    simpleProbeWrapper.StopMeasurement();
                }
            }
        }

        /// <summary>
        /// The default returns null, so every start and Measurement event adds no value until a
        /// derived class overrides this.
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
                // If the point already holds 10 measurements and a simple probe is running, the
                // probe is stopped, a notice is shown and the event is dropped. Otherwise the
                // event still goes through the switch.
                if (ProbeWrapper is SimpleProbeWrapperBase simpleProbeWrapper && simpleProbeWrapper.IsMeasuring)
                {
                    simpleProbeWrapper.StopMeasurement();
                    // The limit 10 and the localized measurements label fill the format
                    // placeholders.
                    var informationMessage = string.Format(StatusMessages.FormatText_ReachedMaxNumber, 10, UIText.Label_Measurements);
                    Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Info, informationMessage, 5);
                    return;
                }
            }

            switch (eventArgs.MeasurementEventType)
            {
                // A new run resets progress and replaces the live list; the start event itself may
                // already carry the first value.
                case SimpleProbeMeasurementEventType.ContinuousMeasurementStarted:
                    IsMeasuring = true;
                    StartCountdown();

                    // Set up some values for measurement values that will be acquired
                    LiveValueContainers = new List<TAnalysisValueContainer>();

                    var resultStart = ProvideMeasureValueFromProbeMeasurementEventArgs(eventArgs);
                    if (resultStart != null)
                    {
                        AddLiveMeasurementValue(resultStart);
                        TickCountdown();

                        // Handle 10. measurement
                        HandleTenMeasurementAcquired();
                    }
                    break;
                case SimpleProbeMeasurementEventType.Measurement:

                    // A Measurement arriving without a started run stops a simple probe and is
                    // discarded.
                    if (!IsMeasuring)
                    {
                        if (ProbeWrapper is SimpleProbeWrapperBase simpleProbeWrapper)
                        {
                            simpleProbeWrapper.StopMeasurement();
                            return;
                        }
                    }

                    var resultAq = ProvideMeasureValueFromProbeMeasurementEventArgs(eventArgs);

                    if (resultAq != null)
                    {
                        AddLiveMeasurementValue(resultAq);
                        TickCountdown();

                        // Handle 10. measurement
                        HandleTenMeasurementAcquired();
                    }
                    break;
                case SimpleProbeMeasurementEventType.ContinuousMeasurementEnded:
                    // An end event without an active run is ignored, so a duplicate end event has
                    // no effect.
                    if (!IsMeasuring)
                    {
                        return;
                    }

                    // Cancel the measurement if the ended event is triggered before the maximum amount of measurements have been made
                    if (LiveValueContainers.Count != _maxValues)
                    {
                        // With, for example, 7 of 10 values, the user is warned, the
                        // MeasurementCanceled hook runs, and the collected values are not stored.
                        var notificationCanceling = StatusMessages.Text_MeasurementEndedPrematurely + " " + StatusMessages.Text_PleaseTryAgain;
                        Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Warning, notificationCanceling, 5);
                        MeasurementCanceled();
                    }
                    else
                    // Measurement was successful at this point. 
                    {
                        // Exactly _maxValues values have arrived, so the full list is handed to
                        // the derived class for storing.
                        SetAnalysisValuesForCurrentContinuousMeasurePoint(LiveValueContainers);
                    }

                    // These resets run whether the run was stored or canceled, and the selection
                    // then moves to the next measure point in both cases.
                    IsMeasuring = false;
                    EndCountdown();
                    LiveMeasurementValues.Clear();
                    RaisePropertyChanged(() => LiveMeasurementValues);

                    // Goto next measure point
                    SelectNextMeasurePoint();

                    break;
            }
        }
        #endregion
        #endregion


        #region Methods for Implementation ("SetAnalysisValuesForCurrentContinuousMeasurePoint" & "SetDefiningValueForCurrentContinuousMeasurePoint" & "HandleAdvancedProbeWrapperMeasurementEvent")
        /// <summary>
        /// Receives all values of a completed run, in arrival order.
        /// </summary>
        public abstract void SetAnalysisValuesForCurrentContinuousMeasurePoint(List<TAnalysisValueContainer> newAnalysisValues);

        public abstract void SetDefiningValueForCurrentContinuousMeasurePoint(double value);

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
