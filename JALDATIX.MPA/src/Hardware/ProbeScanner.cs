/*
 * Performs one polling pass over an MPA's probes each time Do is called, acting as the runnable of
 * a polling loop. The sebumeter is handled first, as a small state machine that counts timer
 * ticks, and while its measurement runs no other probe is touched. Otherwise each simple probe is
 * selected and then either receives a pending write or is read, and the results go out through the
 * broadcast. After that a cutometer is checked, and a cutometer mini is measured if present. The
 * probe lookups happen once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace Hardware
{
    internal class ProbeScanner : IRunnable
    {
        JALDATIX.CKPort _port;
        JALDATIX.Broadcast _broadCast;
        List<JALDATIX.ISimpleProbe> _probes;
        JALDATIX.Cutometer _cuto;
        JALDATIX.AirControl _airCtrl;
        bool _cutoAvailable;
        JALDATIX.Sebumeter _seb;
        JALDATIX.CutometerMini _cutoMini;
        bool _sebMeasInProgress;
        int _sebTickCounter;
        int _sebTickMax = 10;

        /// <summary>
        /// Only the first probe of each special type is used; timerTick sets how many sebumeter
        /// timer ticks end a measurement, and is 10 when null.
        /// </summary>
        public ProbeScanner(JALDATIX.CKPort port, JALDATIX.Broadcast broadCast, IReadOnlyList<JALDATIX.Probe> probes, int? timerTick)
        {
            this._broadCast = broadCast;
            _port = port;

            _cuto = probes.OfType<JALDATIX.Cutometer>().FirstOrDefault();
            _airCtrl = probes.OfType<JALDATIX.AirControl>().FirstOrDefault();

            // Cutometer und AirControl müssen beide vorhanden sein
            _cutoAvailable = _cuto != null && _airCtrl != null;


            _seb = probes.OfType<JALDATIX.Sebumeter>().FirstOrDefault();
            _cutoMini = probes.OfType<JALDATIX.CutometerMini>().FirstOrDefault();
            _probes = probes.OfType<JALDATIX.ISimpleProbe>().ToList();
            _sebTickMax = timerTick.HasValue ? timerTick.Value : 10; // default timer tick 10
        }


        /// <summary>
        /// Ends a sebum measurement in progress; the next tick polls every probe again.
        /// </summary>
        public void Stop()
        {
            _sebMeasInProgress = false;
            _sebTickCounter = 0;
        }

        /// <summary>
        /// Errors are dropped when no broadcast was given.
        /// </summary>
        void OnProbeError(JALDATIX.Probe probe, JALDATIX.ProbeError error)
        {
            _broadCast?.OnProbeError(probe, error);
        }



        public void Do()
        {
            // Because the sebumeter is polled first, a measurement that starts on this tick
            // already keeps the other probes silent in the same tick.
            PollSebumeter();

            // sebTimer läuft noch, die restlichen Kodierer erstmal ausschalten
            if (_sebMeasInProgress)
                return;

            // simple Messkopf, die kontinuierlich messen
            PollSimpleProbes();

            // pollt den Cutometer
            PollCutometer();

            // Runs after the cutometer, which may block until its own measurement has ended.
            _cutoMini?.DoMeasurement(_broadCast);
        }

        void PollSimpleProbes()
        {
            // Exactly one branch runs per probe and tick: an error report, a pending pH
            // calibration write, a pending frictiometer speed write, or a read. A probe with a
            // pending write is not read on that tick.
            foreach (JALDATIX.ISimpleProbe simpleProbe in _probes)
            {
                JALDATIX.ProbeState state = simpleProbe.SelectProbe();
                if (state.isError)
                    OnProbeError(simpleProbe.Probe, simpleProbe.ReadError());
                else if (simpleProbe is JALDATIX.Phmeter phmeter && phmeter.WriteCalibrationDataPending)
                {
                    // The buffer pH the wizard handed over is written; the reply is the calibration result.
                    phmeter.WriteCalibrationDataPending = false;
                    JALDATIX.ProbeMeasureValue calVal = phmeter.WriteCalibration();
                    if (calVal.State.isError)
                        OnProbeError(phmeter, phmeter.ReadError());
                    else
                        _broadCast?.OnCalibrationResult(new JALDATIX.CalibrationResultEventArgs(phmeter, calVal));
                }
                else if (simpleProbe is JALDATIX.Frictiometer frictiometer && frictiometer.SetSpeedPending)
                {
                    // The motor speed set since the last tick is sent to the probe.
                    frictiometer.SetSpeedPending = false;
                    if (frictiometer.SendSpeed().State.isError)
                        OnProbeError(frictiometer, frictiometer.ReadError());
                }
                else if (state.isPosChangeReedswitch || (simpleProbe.IsContinuousMeasurement == true && simpleProbe.MeasurementStarted))
                {
                    // The read runs when the reed switch reports a position change, or while a
                    // continuous probe has a measurement started; a reply in calibration mode is
                    // reported as a calibration measurement instead of a normal one.
                    JALDATIX.ProbeMeasureValue measVal = simpleProbe.ReadMeasureValue();
                    if (measVal.State.isError)
                        OnProbeError(simpleProbe.Probe, simpleProbe.ReadError());
                    else if (measVal.State.isCalibrationMode)
                        _broadCast?.OnCalibrationMeasurement(new JALDATIX.CalibrationMeasurementEventArgs(simpleProbe.Probe, measVal));
                    else
                        _broadCast?.OnProbeMeasurement(simpleProbe.Probe, measVal);
                }

                // A continuous measurement that was stopped since the last tick has ended.
                if (simpleProbe.IsContinuousMeasurement && simpleProbe.LastMeasurementStarted && !simpleProbe.MeasurementStarted)
                    _broadCast?.OnContinuousMeasurementEnded(simpleProbe.Probe, null);
                // Storing the current state lets the next tick detect a change from started to
                // stopped exactly once.
                simpleProbe.LastMeasurementStarted = simpleProbe.MeasurementStarted;
            }
        }

        /// <summary>
        /// methode zum pollingen des cutometers
        /// </summary>
        void PollCutometer()
        {
            // The cutometer is polled only when an air control was found as well.
            if (_cutoAvailable)
            {
                JALDATIX.ProbeState state = _cuto.SelectProbe();
                if (state.isError)
                {
                    OnProbeError(_cuto, _cuto.ReadError());
                    return;
                }

                // unterscheidet zwischen auf- / zugefahrenem Kopf: 
                if (state.isPosChangeReedswitch)
                {
                    // wird ein Messkopf aufgefahren, startet die automatische Messung
                    JALDATIX.CutoMeasurement cutoMeasurement = new JALDATIX.CutoMeasurement(_port, _broadCast, _cuto, _airCtrl, (JALDATIX.AirControl.AutoMode)JALDATIX.AirBoxCmd.AutoMode, JALDATIX.AirBoxCmd.Repetition, JALDATIX.AirBoxCmd.Pressure, JALDATIX.AirBoxCmd.OnTime, JALDATIX.AirBoxCmd.OffTime);
                    // DoMeasurement blocks this tick, and with it the polling loop, until the
                    // cutometer's data stream ends.
                    cutoMeasurement.DoMeasurement();
                }
            }
        }

        void PollSebumeter()
        {
            if (_seb != null)
            {
                // Reedschalter, ob der SebumMessKopf aufgefahren wird und startet eine neue Messung

                JALDATIX.ProbeState state = _seb.SelectProbe();
                if (state.isError)
                {
                    OnProbeError(_seb, _seb.ReadError());
                    return;
                }


                // The reed switch starts a measurement only when none is running; while one runs,
                // the same signal ends it instead.
                if (state.isPosChangeReedswitch && _sebMeasInProgress == false)
                {
                    _sebTickCounter = 0;

                    // starte Sebumeter Zeitmessung
                    state = _seb.StartTimer();
                    // A failed timer start leaves no measurement running, so the next poll can try
                    // again.
                    if (state.isError)
                    {
                        OnProbeError(_seb, _seb.ReadError());
                        return;
                    }

                    _sebMeasInProgress = true;

                    if (_broadCast != null)
                        _broadCast.OnSebumMeasurement(new JALDATIX.SebumMeasurementEventArgs() { Probe = _seb, step = JALDATIX.SebumMeasurementEventArgs.StepType.Start, tickCounter = _sebTickCounter, maxTicks = _sebTickMax });
                }
                else if ((state.isPosChangeReedswitch && _sebMeasInProgress == true) || _sebTickCounter == _sebTickMax)
                {
                    // Messkopf wird aufgefahren und die Messung wird beendet, Wert wird ausglesen
                    _sebMeasInProgress = false;
                    _sebTickCounter = 0;

                    // The end branch fires on the poll after the counter reaches the limit. With a
                    // limit of 10, ten timer flags raise the counter to 10 and the next poll reads
                    // the value. The End event carries a counter of 0 because the counter was
                    // reset first.
                    JALDATIX.ProbeMeasureValue measVal = _seb.ReadMeasureValue();

                    if (_broadCast != null)
                        _broadCast.OnSebumMeasurement(new JALDATIX.SebumMeasurementEventArgs() { Probe = _seb, step = JALDATIX.SebumMeasurementEventArgs.StepType.End, tickCounter = _sebTickCounter, maxTicks = _sebTickMax, measureValue = measVal });
                }
                else if (state.isSebumTimerFlag)
                {
                    // Zählt sich bis zum eingestellten Wert hoch
                    _sebTickCounter++;
                    if (_broadCast != null)
                        _broadCast.OnSebumMeasurement(new JALDATIX.SebumMeasurementEventArgs() { Probe = _seb, step = JALDATIX.SebumMeasurementEventArgs.StepType.Tick, tickCounter = _sebTickCounter, maxTicks = _sebTickMax });
                }
            }
        }
    }
}
