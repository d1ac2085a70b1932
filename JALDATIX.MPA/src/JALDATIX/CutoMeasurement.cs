/*
 * Runs one automatic cutometer measurement from start to end on the shared port. It first averages
 * up to ten offset readings from the cutometer and reports the mean. It then switches the air
 * control into automatic mode and reads the raw byte stream from the port, cutting it into frames
 * by their first byte. Data frames become measurement events, and an end frame or a withdrawn
 * start request ends the loop; the call blocks until then.
 */
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX
{
    public class CutoMeasurement
    {
        readonly CKPort _port;
        readonly Broadcast _broadCast;
        readonly Cutometer _cuto;
        readonly AirControl _airCtrl;
        readonly AirControl.AutoMode _mode;
        readonly byte _repetition;
        readonly int _pressure;
        readonly int _onTime;
        readonly int _offTime;

        internal CutoMeasurement(CKPort port, Broadcast broadCast, Cutometer cuto, AirControl airCtrl, AirControl.AutoMode mode, byte repetition, int pressure, int onTime, int offTime)
        {
            _port = port;
            _broadCast = broadCast;
            _cuto = cuto;
            _airCtrl = airCtrl;
            _mode = mode;
            _repetition = repetition;
            _pressure = pressure;
            _onTime = onTime;
            _offTime = offTime;
        }

        #region -- ausgelagerte Variablen ausserhalb der Methode DoMeasurement --

        /// <summary>
        /// Number of offset reads taken before the mean is formed.
        /// </summary>
        const int MAX_AVERAGING_ROUND_COUNTER = 10;

        #endregion

        void OnProbeError(Probe probe, ProbeError error)
        {
            _broadCast?.OnProbeError(probe, error);
        }


        public void DoMeasurement()
        {
            ProbeState state;
            // Starts true. Once a raw value of 0xFFFF has been seen it turns false, and from then
            // on no data or end events are sent for this measurement.
            bool firstErrorDetected = true;

            state = _cuto.SelectProbe();
            if (state.isError)
            {
                _cuto.ReadError();
                OnProbeError(_cuto, _cuto.ReadError());
                return;
            }
            _cuto.SetAutoMode();

            List<double> offsetReadings = new List<double>();

            // Messungen auslesen, um einen Mittelwert der letzten messungen zu bilden
            for (int i = 0; i < MAX_AVERAGING_ROUND_COUNTER; i++)
            {
                // dann Messwert holen bzw lesen ...

                var result = _cuto.ReadAutoModeMeasureValue();
                // Reads that are neither OK nor an error are skipped, so fewer than ten values can
                // go into the mean.
                if (result.State.isMeasurementOK && !result.State.isError)         // read OK
                {
                    offsetReadings.Add(result.Value[0]);
                }
                else if (result.State.isError)
                {
                    // On an error the cutometer leaves auto mode and is selected again before the
                    // error is read and reported.
                    _cuto.ResetAutoMode();
                    _cuto.SelectProbe();
                    OnProbeError(_cuto, _cuto.ReadError());
                    return;
                }
            }

            // An empty list, which happens when none of the ten reads was OK and none flagged an
            // error, ends the measurement as a failure. Dividing by 1000 turns a reading of 1500 into 1.5.
            if (offsetReadings.Count == 0)
            {
                _cuto.ResetAutoMode();
                _cuto.SelectProbe();
                _broadCast?.OnCutoMeasurement(new CutometerMeasurementEventArgs() { step = CutometerMeasurementEventArgs.StepType.Failure, Probe = _cuto });
                return;
            }
            double mean = offsetReadings.Average() / 1000.0;
            _broadCast?.OnCutoMeasurement(new CutometerMeasurementEventArgs(mean) { Probe = _cuto });

            _airCtrl.SelectProbe();
            // The air control takes the mode, repetition, pressure and timings given to the
            // constructor.
            _airCtrl.SetAutoMode(_mode, _repetition, _pressure, _onTime, _offTime);

            bool cutoOK = true;
            Queue<byte> dataBuffer = new Queue<byte>();

            while (cutoOK)
            {
                // Bytes are gathered in a queue because a frame can arrive spread over several
                // reads; a frame is only taken once all of its bytes are present.
                byte[] r232Buffer = _port.ReadExisting();
                if (r232Buffer.Length > 0)
                {
                    Util.EnqueueRange(dataBuffer, r232Buffer);
                }
                if (dataBuffer.Count > 0)
                {
                    byte marker = dataBuffer.First();

                    // A 0xB3 data frame is seven bytes long. Bytes 1 and 2 give seconds, byte 3
                    // counts 2 ms steps (125 gives 250 ms), byte 4 is the probe state, and bytes 5
                    // and 6 hold the raw value, which is divided by 1000.
                    if (marker == 0xB3 && dataBuffer.Count >= 7)
                    {
                        var dataBlock = Util.DequeueRange(dataBuffer, 7);

                        // Wert in ms berechnen
                        int sec = Util.IntFromTwoByte(dataBlock[1], dataBlock[2]);
                        int msec = dataBlock[3] * 2;
                        int rawData = Util.IntFromTwoByte(dataBlock[5], dataBlock[6]);

                        if (rawData == 0xFFFF && firstErrorDetected)
                        {
                            // Erstes mal am Anfang der Messung Fehler im Rohaten (Teleskopfehler)
                            firstErrorDetected = false;
                            _broadCast?.OnCutoMeasurement(new CutometerMeasurementEventArgs() { step = CutometerMeasurementEventArgs.StepType.Failure, Probe = _cuto });
                        }

                        // Messwert wird in der Auswertemethode mit 0.001 multipliziert^
                        // und hat somit im Ringbuffer die Einheit mm
                        double messwert = rawData / 1000.0;

                        // Read state from probe
                        state = new ProbeState(dataBlock[4]);


                        if (_broadCast != null && firstErrorDetected)
                        {
                            _broadCast.OnCutoMeasurement(new CutometerMeasurementEventArgs(sec, msec, messwert, state, dataBlock) { Probe = _cuto });
                        }
                    }
                    else if (marker == 0xB4 && dataBuffer.Count >= 2)
                    {
                        var dataBlock = Util.DequeueRange(dataBuffer, 2);
                        // A 0xB4 end frame is two bytes long and ends the loop; its bytes go out
                        // with the End event.
                        cutoOK = false;

                        if (_broadCast != null && firstErrorDetected)
                        {
                            // Alle zwei Zeichen gehören zum Messprotokoll, dann noch 0x13 dadurch 2.
                            _broadCast.OnCutoMeasurement(new CutometerMeasurementEventArgs() { step = CutometerMeasurementEventArgs.StepType.End, buffer = dataBlock, Probe = _cuto });
                        }
                    }
                    else if (_cuto.RequestStartMeasurement == false)
                    {
                        // Any other leading byte ends the loop once the cutometer no longer
                        // requests a start, and two bytes are taken as the end data.
                        var dataBlock = Util.DequeueRange(dataBuffer, 2);
                        cutoOK = false;
                        if (_broadCast != null && firstErrorDetected)
                        {
                            // Alle zwei Zeichen gehören zum Messprotokoll, dann noch 0x13 dadurch 2.
                            _broadCast.OnCutoMeasurement(new CutometerMeasurementEventArgs() { step = CutometerMeasurementEventArgs.StepType.End, buffer = dataBlock, Probe = _cuto });
                        }
                    }
                }
            }
        }
    }
}
