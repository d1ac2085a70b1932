/*
 * Keeps the ordered takes of one probe measurement and fills the current take with samples
 * delivered by a probe wrapper's measurement events. Setting a wrapper subscribes to its events
 * and copies its current configuration and serial number. Setting a configuration moves the change
 * subscription to the new object and reports the property differences to the subclass. Each
 * appended sample may start a new take, then runs the subclass sample hook, tolerance flagging,
 * the stop-condition check and, if configured, a recalculation followed by ParametersChanged.
 * Subclasses supply average, spread, take creation and recalculation.
 */
using JALDATIX.HMath;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeConfigurationChangedEventArgs;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Interfaces.EventArgs;
using JALDATIX.ProbeFramework.Serializables.ProbeConfigurations;
using JALDATIX.ProbeFramework.Serializables.ProbeTakes;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Serializables;
using JALDATIX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace JALDATIX.ProbeFramework.Serializables.ProbeMeasurements
{
    [Serializable]
    public abstract class ProbeMeasurementBase : IProbeMeasurement, IMeasurementBase
    {
        /// <summary>
        /// Takes are only ever added at the end, so list order is creation order, which the
        /// index-based selection methods rely on.
        /// </summary>
        private List<IProbeTake> _takes;
        protected ProbeType _probeType;

        public IProbeConfiguration MeasurementConfiguration { get; private set; }
        public bool HasConfiguration { get { return MeasurementConfiguration != null; } }
        public abstract string ParameterString { get; }
        public IProbeWrapper ProbeWrapper { get; private set; }
        public ReadOnlyCollection<IProbeTake> Takes { get { return _takes.AsReadOnly(); } }
        public IProbeTake CurrentTake { get; private set; }
        public AmbientCondition? AmbientCondition { get; private set; }
        public ISession Session { get; set; }
        public string Remark { get; set; }
        public IList<string> Tags { get; set; }
        public String ProbeSerialNumber { get; set; }


        public int Index { get; set; }
        /// <summary>
        /// Start time of the first take, or the current clock while there are no takes, so the
        /// value changes on every read until a take exists.
        /// </summary>
        public DateTime TimeOfMeasurement
        {
            get
            {
                if (HasTakes == false)
                {
                    return DateTime.Now;
                }

                return Takes.First().TimeOfMeasurement;
            }
        }
        /// <summary>
        /// Start time of the selected take rather than the first one; the stop-by-time check
        /// measures elapsed time from here.
        /// </summary>
        public DateTime CurrentTimeOfMeasurement
        {
            get
            {
                if (HasTakes == false)
                {
                    return DateTime.Now;
                }

                return CurrentTake.TimeOfMeasurement;
            }
        }

        /// <summary>
        /// Null unless both an ambient condition and its temperature are present.
        /// </summary>
        public double? AmbientTemperature_Celsius
        {
            get
            {
                var ambientCondition = AmbientCondition;
                if (!ambientCondition.HasValue) return null;

                var temperature = ambientCondition.Value.Temperature;
                if (!temperature.HasValue) return null;

                return temperature.Value.Celsius;
            }
        }

        public double? AmbientRelativeHumidity
        {
            get
            {
                var ambientCondition = AmbientCondition;
                if (!ambientCondition.HasValue) return null;

                return ambientCondition.Value.HumidityPercent;
            }
        }

        public double? AmbientAirPressure
        {
            get
            {
                var ambientCondition = AmbientCondition;
                if (!ambientCondition.HasValue) return null;

                return ambientCondition.Value.AirPressureHpa;
            }
        }

        public int TakeCount => Takes.Count;
        public bool HasTakes => Takes.Any();

        #region IMeasurementBase.MeasurementConfiguration
        /// <summary>
        /// The interface setter is unsupported; change the configuration through
        /// SetProbeConfiguration so subscriptions and change handling run.
        /// </summary>
        IProbeMeasurementConfiguration IMeasurementBase.MeasurementConfiguration
        {
            get { return (IProbeMeasurementConfiguration)MeasurementConfiguration; }
            set { throw new NotSupportedException(); }
        }
        #endregion

        /// <summary>
        /// Reads the configuration without a null check, so anything using it needs a configuration
        /// set.
        /// </summary>
        private int NumberForAverage { get { return MeasurementConfiguration.NumberValuesForAverage; } }
        /// <summary>
        /// Window of the newest takes used for averaging. With 10 takes and NumberForAverage 3, it
        /// skips 7 and returns the last 3. With 0 it skips nothing and returns all takes. With 15,
        /// 10 - 15 = -5 is clamped to 0 by Math.Max, so all takes are returned.
        /// </summary>
        protected ReadOnlyCollection<IProbeTake> TakesForAverage { get { return Takes.Skip(Math.Max(0, NumberForAverage != 0 ? Takes.Count - NumberForAverage : 0)).ToList().AsReadOnly(); } }

        public event EventHandler ParametersChanged;


        protected abstract double? CurrentAverage { get; }
        protected abstract double? CurrentSpread { get; }

        /// <summary>
        /// Leaves wrapper and configuration unset and subscribes to nothing.
        /// </summary>
        public ProbeMeasurementBase()
        {
            _takes = new List<IProbeTake>();
        }
        public ProbeMeasurementBase(ProbeType type)
        {
            _probeType = type;
            _takes = new List<IProbeTake>();
        }
        public ProbeMeasurementBase(IProbeWrapper probeWrapper, ProbeType type)
        {
            _probeType = type;
            _takes = new List<IProbeTake>();

            SetProbeWrapper(probeWrapper);
        }
        /// <summary>
        /// The wrapper is set first, which copies the wrapper's own configuration, and the explicit
        /// configuration then replaces it; a null configuration here keeps the copied one.
        /// </summary>
        public ProbeMeasurementBase(IProbeWrapper probeWrapper, ProbeType type, IProbeConfiguration configuration)
        {
            _probeType = type;
            _takes = new List<IProbeTake>();

            SetProbeWrapper(probeWrapper);
            SetProbeConfiguration(configuration);
        }

        /// <summary>
        /// A null configuration is ignored by SetProbeConfiguration, so it leaves any existing
        /// configuration in place while the serial number is still overwritten.
        /// </summary>
        private void Init(IProbeConfiguration probeConfiguration = null, String probeSerialNumber = null)
        {
            ProbeSerialNumber = probeSerialNumber;

            SetProbeConfiguration(probeConfiguration);
        }


        /// <summary>
        /// Only a change to AcceptedMeasurementTolerance triggers re-flagging of takes; every
        /// change set is then passed to the subclass whatever it contains.
        /// </summary>
        private void Configuration_ProbeConfigurationChangedEvent(object sender, IMeasurementConfigurationChangedEventArgs e)
        {
            foreach (var item in e.PropertiesChanged)
            {
                var handler = item == MeasurementConfigurationPropertyType.AcceptedMeasurementTolerance ? new Action(HandleAcceptedMeasurementToleranceChanged) : null;
                if (handler == null)
                    continue;

                handler();
            }

            HandleProbeConfigurationChanged(e);
        }

        /// <summary>
        /// Re-flags every take against the current average and the accepted tolerance. It does
        /// nothing without a configuration, with an unlimited tolerance, or while CurrentAverage is
        /// null.
        /// </summary>
        private void HandleAcceptedMeasurementToleranceChanged()
        {
            if (HasToleranceValue)
            {
                if (CurrentAverage != null)
                {
                    foreach (var take in Takes)
                    {
                        take.FlagByTolerance(CurrentAverage.Value, MeasurementConfiguration.AcceptedMeasurementTolerance);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the subclass unsubscribe hook, then attaches to MeasurementEvent on a simple or an
        /// advanced wrapper, checked in that order. A wrapper of neither base type gets only the
        /// subclass subscription.
        /// </summary>
        private void SubscribeProbeWrapperEventsGeneric()
        {
            UnsubscribeProbeWrapperEventsGeneric();

            var simpleWrapper = this.ProbeWrapper as SimpleProbeWrapperBase;
            if (simpleWrapper != null)
            {
                simpleWrapper.MeasurementEvent += SimpleWrapper_MeasurementEvent;
            }
            else
            {
                var advancedWrapper = this.ProbeWrapper as AdvancedProbeWrapperBase;
                if (advancedWrapper != null)
                {
                    advancedWrapper.MeasurementEvent += AdvancedWrapper_MeasurementEvent;
                }
            }

            SubscribeProbeWrapperEvents();
        }

        /// <summary>
        /// The sample is appended before the end check, so a sample carried by the final event
        /// lands in the take before it is finished.
        /// </summary>
        private void SimpleWrapper_MeasurementEvent(object sender, SimpleProbeMeasurementEventArgsBase e)
        {
            if (e.MeasuredSample != null)
                AppendSampleToCurrentTake(e.MeasuredSample, e);

            if (e.MeasurementEventType == SimpleProbeMeasurementEventType.ContinuousMeasurementEnded)
                FinishCurrentTake();
        }

        /// <summary>
        /// Same flow as the simple wrapper, but finishes on MeasurementEnded.
        /// </summary>
        private void AdvancedWrapper_MeasurementEvent(object sender, AdvancedProbeMeasurementEventArgsBase e)
        {
            if (e.MeasuredSample != null)
                AppendSampleToCurrentTake(e.MeasuredSample, e);

            if (e.MeasurementEventType == AdvancedProbeMeasurementEventType.MeasurementEnded)
                FinishCurrentTake();
        }

        private void UnsubscribeProbeWrapperEventsGeneric()
        {
            UnsubscribeProbeWrapperEvents();
        }

        private void SubscribeProbeConfigurationEvents()
        {
            UnsubscribeProbeConfigurationEvents();

            if (MeasurementConfiguration != null)
                MeasurementConfiguration.ProbeConfigurationChangedEvent += Configuration_ProbeConfigurationChangedEvent;
        }

        private void UnsubscribeProbeConfigurationEvents()
        {
            if (MeasurementConfiguration != null)
                MeasurementConfiguration.ProbeConfigurationChangedEvent -= Configuration_ProbeConfigurationChangedEvent;
        }

        /// <summary>
        /// The differences are computed against the old configuration before it is replaced. The
        /// handler is unsubscribed before the swap so it is removed from the old object, not the
        /// new one. A null argument is ignored entirely.
        /// </summary>
        public void SetProbeConfiguration(IProbeConfiguration probeConfiguration)
        {
            if (probeConfiguration != null)
            {
                var differences = probeConfiguration.Difference(MeasurementConfiguration);

                UnsubscribeProbeConfigurationEvents();

                MeasurementConfiguration = probeConfiguration;

                SubscribeProbeConfigurationEvents();

                var args = new MeasurementConfigurationChangedEventArgsBase(differences.ToArray());

                HandleProbeConfigurationChanged(args);
            }
        }

        /// <summary>
        /// Requires a non-null wrapper, because its configuration and serial number are read right
        /// after subscribing.
        /// </summary>
        protected void SetProbeWrapper(IProbeWrapper probeWrapper)
        {
            this.ProbeWrapper = probeWrapper;

            SubscribeProbeWrapperEventsGeneric();

            var cc = this.ProbeWrapper.CurrentConfiguration;
            if (cc != null)
            {
                // The measurement gets the result of DeepCopy on the wrapper's configuration
                // rather than the wrapper's instance itself.
                Init((IProbeConfiguration)cc.DeepCopy(), this.ProbeWrapper.SerialNumber);
            }
            else
            {
                Init(null, this.ProbeWrapper.SerialNumber);
            }
        }

        /// <summary>
        /// If nothing is selected, the last take is selected first. If there is still no take, or
        /// it is complete, a new one is created, appended and selected, and the sample then goes
        /// into it. For example, in the single-probe subclass the sample hook finishes each take,
        /// so every following sample finds a complete take and opens a new one.
        /// </summary>
        protected void AppendSampleToCurrentTake(IProbeSample sample, IProbeMeasurementEventArgs args)
        {
            bool newTake = false;

            if (CurrentTake == null)
            {
                SelectLastTake();
            }

            if (CurrentTake == null || CurrentTake.IsComplete)
            {
                // With OnlyKeepNewestTake, all earlier takes are discarded before the new one is
                // added, so the list holds at most one take.
                if (HasConfiguration && MeasurementConfiguration.OnlyKeepNewestTake)
                {
                    _takes.Clear();
                }
                var newTakeSingle = CreateNewTakeGeneric(args);
                _takes.Add(newTakeSingle);
                SelectLastTake();

                newTake = true;
            }

            CurrentTake?.AppendSample(sample);

            HandleSampleAppended();
            // Tolerance flags are refreshed after every sample because the average they compare
            // against may have moved.
            HandleAcceptedMeasurementToleranceChanged();

            // Reaching a stop condition only asks the wrapper to stop; the take is finished when
            // the wrapper's end event arrives.
            if (StopConditionReached)
            {
                this.ProbeWrapper.StopMeasurement();
            }

            // False limits this to updating the ambient condition; recalculation happens below
            // only when CalculateStatisticsOnEachTick is set.
            if (newTake)
                HandleTakesChanged(false);

            if (HasConfiguration && MeasurementConfiguration.CalculateStatisticsOnEachTick)
            {
                RecalculateAllParameters();

                OnParametersChanged();
            }
        }

        private Boolean StopConditionReached
        {
            get
            {
                // The configuration check comes first because the three thresholds below read the
                // configuration without null checks.
                return HasConfiguration && (HasReachedNumberRepetitions || HasReachedTimeThreshold || HasReachedSpreadThreshold);
            }
        }
        private Boolean HasReachedNumberRepetitions
        {
            get
            {
                // For example, with NumberRepetitions 5 and a limited count, it stops once the
                // current take holds 5 samples.
                return MeasurementConfiguration.IsNumberRepetitionsUnlimited == false && CurrentTake.SampleCount >= MeasurementConfiguration.NumberRepetitions;
            }
        }
        private Boolean HasReachedTimeThreshold
        {
            get
            {
                // Elapsed seconds are measured from the current take's start, not the first
                // take's.
                return MeasurementConfiguration.StopEvent == StopEventType.TimeThreshold && (DateTime.Now - CurrentTimeOfMeasurement).TotalSeconds >= MeasurementConfiguration.ContinuousTimeThresholdSeconds;
            }
        }
        private Boolean HasReachedSpreadThreshold
        {
            get
            {
                // Strictly below the threshold; a null spread never triggers a stop.
                return MeasurementConfiguration.StopEvent == StopEventType.SpreadThreshold && CurrentSpread != null && CurrentSpread < MeasurementConfiguration.ContinuousSpreadThreshold;
            }
        }

        private Boolean HasToleranceValue
        {
            get
            {
                return HasConfiguration && MeasurementConfiguration.IsAcceptedMeasurementToleranceUnlimited == false;
            }
        }


        /// <summary>
        /// HandleTakeFinished and ParametersChanged run even when no take is selected.
        /// </summary>
        public void FinishCurrentTake()
        {
            CurrentTake?.Finish();

            HandleTakeFinished();
        }
        public void RemoveAllTakes()
        {
            _takes.Clear();

            HandleTakesChanged(true);
        }
        /// <summary>
        /// The selection moves back before removal. With a single take, SelectPreviousTake wraps
        /// back onto that same take, the take is removed, and HandleTakesChanged then finds the
        /// list empty and clears CurrentTake.
        /// </summary>
        public void RemoveCurrentTake()
        {
            var takeToRemove = CurrentTake;

            SelectPreviousTake();

            _takes.Remove(takeToRemove);

            HandleTakesChanged(true);
        }
        /// <summary>
        /// RemoveAt throws ArgumentOutOfRangeException for an invalid index, and the selection is
        /// not changed here.
        /// </summary>
        public void RemoveTake(int index)
        {
            _takes.RemoveAt(index);

            HandleTakesChanged(true);
        }
        public void SelectFirstTake()
        {
            CurrentTake = _takes.FirstOrDefault();
        }
        public void SelectLastTake()
        {
            CurrentTake = _takes.LastOrDefault();
        }
        /// <summary>
        /// Wraps around: moving on from the last take, or from a take no longer in the list,
        /// selects the first.
        /// </summary>
        public void SelectNextTake()
        {
            if (CurrentTake != null)
            {
                var idx = _takes.IndexOf(CurrentTake);
                if (idx == -1 || idx == _takes.Count - 1)
                    SelectFirstTake();
                else
                    CurrentTake = _takes[idx + 1];
            }
            else SelectFirstTake();
        }
        /// <summary>
        /// Moving back from the first take wraps to the last; a take no longer in the list selects
        /// the first.
        /// </summary>
        public void SelectPreviousTake()
        {
            if (CurrentTake != null)
            {
                var idx = _takes.IndexOf(CurrentTake);
                if (idx == -1)
                    SelectFirstTake();
                else if (idx == 0)
                    SelectLastTake();
                else
                    CurrentTake = _takes[idx - 1];
            }
            else SelectFirstTake();
        }
        /// <summary>
        /// The ambient condition is taken from the first take that has one and is a ProbeTakeBase;
        /// if none qualifies, the previous value is kept. An empty list clears both the ambient
        /// condition and the selection.
        /// </summary>
        protected void HandleTakesChanged(Boolean recalculate = true)
        {
            if (Takes.Any())
            {
                var takeWithAmbientCondition = Takes.Where(x => x.AmbientCondition != null).FirstOrDefault() as ProbeTakeBase;
                if (takeWithAmbientCondition != null)
                {
                    AmbientCondition = takeWithAmbientCondition.AmbientCondition;
                }
            }
            else
            {
                AmbientCondition = null;
                CurrentTake = null;
            }

            if (recalculate)
            {
                RecalculateAllParameters();
                OnParametersChanged();
            }
        }

        /// <summary>
        /// Finishing a take uses its own recalculation hook, separate from
        /// RecalculateAllParameters.
        /// </summary>
        protected void HandleTakeFinished()
        {
            RecalculateAllParametersOnTakeFinished();

            OnParametersChanged();
        }

        protected void OnParametersChanged()
        {
            ParametersChanged?.Invoke(this, EventArgs.Empty);
        }

        public abstract void RecalculateAllParameters();

        protected abstract void RecalculateAllParametersOnTakeFinished();



        protected abstract void HandleProbeConfigurationChanged(IMeasurementConfigurationChangedEventArgs e);
        protected abstract IProbeTake CreateNewTakeGeneric(IProbeMeasurementEventArgs args);
        protected abstract void HandleSampleAppended();
        /// <summary>
        /// Optional hooks that default to doing nothing; the subscribe path calls the unsubscribe
        /// hook first.
        /// </summary>
        protected virtual void SubscribeProbeWrapperEvents()
        {

        }
        protected virtual void UnsubscribeProbeWrapperEvents()
        {

        }
    }
}
