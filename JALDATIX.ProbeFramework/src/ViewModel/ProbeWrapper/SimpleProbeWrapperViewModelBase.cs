/*
 * Holds the measurement plumbing shared by all simple-probe view models.
 * SubscribeProbeWrapperEvents routes the wrapper's MeasurementEvent into an abstract handler,
 * which typed subclasses filter and forward to OnMeasurementEvent. That method then pulses
 * MeasurementTrigger and invokes the handlers collected in measurementHandler. The start and stop
 * commands call straight into the wrapper.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JALDATIX.ProbeFramework.ViewModel.ProbeWrapper
{
    public abstract class SimpleProbeWrapperViewModelBase 
        : ProbeWrapperViewModelBase<SimpleProbeWrapperBase>
        , ISimpleProbeWrapperViewModel
    {
        /// <summary>
        /// Represents a Measurement Event for a current point, with a measurement Dictionary
        /// Containing the measured flow history
        /// </summary>
        [NonSerialized]
        private EventHandler<SimpleProbeMeasurementEventArgsBase> measurementHandler;

        private bool triggerState;
        protected abstract void GenericProbeWrapper_MeasurementEvent(
            object sender,
            SimpleProbeMeasurementEventArgsBase e);

        /// <summary>
        /// Handlers are kept in the NonSerialized measurementHandler field rather than a
        /// compiler-generated one.
        /// </summary>
        public virtual event EventHandler<SimpleProbeMeasurementEventArgsBase> MeasurementEvent
        {
            add
            {
                measurementHandler += value;
            }
            remove
            {
                measurementHandler -= value;
            }
        }
        public ICommand StartMeasurementCommand
        {
            get
            {
                // A new command is built on each get, bound to the wrapper's StartMeasurement.
                return new CKCommand(ProbeWrapper.StartMeasurement);
            }
        }
        public ICommand StopMeasurementCommand
        {
            get
            {
                return new CKCommand(ProbeWrapper.StopMeasurement);
            }
        }

        public bool MeasurementTrigger
        {
            get
            {
                return triggerState;
            }
            set
            {
                triggerState = value;
                RaisePropertyChanged();
            }
        }

        public SimpleProbeWrapperViewModelBase(SimpleProbeWrapperBase probeWrapper) 
            : base(probeWrapper)
        {
          
        }
        protected override void SubscribeProbeWrapperEvents()
        {
            // Skips subscription when ProbeWrapper is null; unsubscribing checks the same way.
            if(ProbeWrapper != null)
            {
                ProbeWrapper.MeasurementEvent += GenericProbeWrapper_MeasurementEvent;
            }
            
        }
        protected override void UnsubscribeProbeWrapperEvents()
        {
            if (ProbeWrapper != null)
            {
                ProbeWrapper.MeasurementEvent -= GenericProbeWrapper_MeasurementEvent;
            }
        }

        protected virtual void OnMeasurementEvent(SimpleProbeMeasurementEventArgsBase args)
        {
            // The pulse runs on the thread pool and is not awaited. Handlers below are therefore
            // invoked at once, while MeasurementTrigger changes, and its notifications, come from
            // another thread. Two events 30 ms apart give: true at 0, true at 30, false at 50,
            // false at 80.
            Task.Run(async () =>
            {
                MeasurementTrigger = true;
                await Task.Delay(TimeSpan.FromMilliseconds(50));
                MeasurementTrigger = false;
            });
            measurementHandler?.Invoke(this, args);
        }
        
    }
}
