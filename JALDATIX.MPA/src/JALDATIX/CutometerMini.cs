using System.Collections.Generic;
using System.Linq;
using App.Resources;

namespace JALDATIX
{
    /// <summary>
    /// Small suction (elasticity) probe with its own pump, so unlike the Cutometer it needs no
    /// AirControl. DoMeasurement runs one cycle and reports it to the broadcast as
    /// CutometerMiniMeasurementEventArgs, the way CutoMeasurement reports the Cutometer.
    /// </summary>
    public class CutometerMini : Probe
    {
        const int MAX_AVERAGING_ROUND_COUNTER = 10;

        internal CutometerMini(CKPort port, int typeId, string name, string sn, string version, byte address) :
            base(port, typeId, name, sn, version, address)
        {
        }

        public bool TriggerWithReedswitch { get; set; }

        /// <summary>
        /// Set by the application to start a cycle and cleared to abort it; DoMeasurement clears it
        /// when the cycle is over, so each request gives one measurement.
        /// </summary>
        public bool RequestStartMeasurement { get; set; }

        /// <summary>
        /// Cycle parameters, with the framework's CTMini defaults: pressure in mbar (0 to 500),
        /// suction and release times in 10 ms units (300 = 3 s), number of cycles.
        /// </summary>
        public int TargetPressure { get; set; } = 450;
        public int OnTime { get; set; } = 300;
        public int OffTime { get; set; } = 300;
        public byte Repetition { get; set; } = 3;

        protected override string ErrorMessage(int code)
        {
            switch (code)
            {
                case 10: return StringTable.Text279();
                case 11: return StringTable.Text280();
                case 12: return StringTable.Text281();
                case 13: return StringTable.Text282();
                case 14: return StringTable.Text283();
                default: return base.ErrorMessage(code);
            }
        }

        /// <summary>
        /// Runs one cycle when the application requested it or, with TriggerWithReedswitch, when
        /// the reed switch changed; otherwise returns at once. Like CutoMeasurement.DoMeasurement it
        /// blocks until the probe sends its end block or the request is withdrawn.
        /// </summary>
        internal void DoMeasurement(Broadcast broadCast)
        {
            ProbeState state = SelectProbe();
            if (state.isError)
            {
                broadCast?.OnProbeError(this, ReadError());
                return;
            }
            if (TriggerWithReedswitch && state.isPosChangeReedswitch)
                RequestStartMeasurement = true;
            if (!RequestStartMeasurement)
                return;

            try
            {
                // Offset: mean of ten resting displacement readings (0xB1 as Cutometer.ReadDisplacement), in mm.
                List<double> offsetReadings = new List<double>();
                for (int i = 0; i < MAX_AVERAGING_ROUND_COUNTER; i++)
                {
                    byte[] res = GetPort().DoCommand(4, new byte[] { 0xB1 });
                    state = new ProbeState(res[1]);
                    if (state.isError)
                    {
                        broadCast?.OnProbeError(this, ReadError());
                        return;
                    }
                    if (state.isMeasurementOK)
                        offsetReadings.Add(Util.IntFromTwoByte(res[2], res[3]));
                }
                broadCast?.OnCutoMiniMeasurement(new CutometerMiniMeasurementEventArgs(offsetReadings.Average() / 1000.0) { Probe = this });

                // Start command laid out like AirControl.SetAutoMode: mode byte (0x03, the
                // fixed M3 mode), cycles, pressure halved into one byte, on/off times in 10 ms units.
                byte[] on = Util.TwoBytesFromInt(OnTime);
                byte[] off = Util.TwoBytesFromInt(OffTime);
                byte[] cmd = { 0xB2, 0x03, Repetition, (byte)(Util.Clamp(0, 500, TargetPressure) / 2), on[0], on[1], off[0], off[1] };
                state = new ProbeState(GetPort().DoCommand(cmd.Length + 1, cmd).Last());
                if (state.isError)
                {
                    broadCast?.OnProbeError(this, ReadError());
                    return;
                }

                bool failed = false;
                Queue<byte> dataBuffer = new Queue<byte>();
                while (true)
                {
                    if (!RequestStartMeasurement)
                    {
                        // Aborted by the application: stop the cycle (0xB4, as Cutometer.ResetAutoMode).
                        var reply = GetPort().DoCommand(1, new byte[] { 0xB4 });
                        broadCast?.OnCutoMiniMeasurement(new CutometerMiniMeasurementEventArgs() { step = CutometerMeasurementEventArgs.StepType.End, buffer = reply.ToList(), Probe = this });
                        return;
                    }
                    Util.EnqueueRange(dataBuffer, GetPort().ReadExisting());
                    if (dataBuffer.Count == 0)
                        continue;

                    byte marker = dataBuffer.Peek();
                    if (marker == 0xB3)
                    {
                        // Data block (CutoMeasurement's 7-byte block plus the pressure):
                        // marker, sample counter (2), state, raw displacement in µm (2), pressure in 0.1 mbar (2).
                        if (dataBuffer.Count < 8)
                            continue;
                        var dataBlock = Util.DequeueRange(dataBuffer, 8);
                        int counter = Util.IntFromTwoByte(dataBlock[1], dataBlock[2]);
                        int rawData = Util.IntFromTwoByte(dataBlock[4], dataBlock[5]);

                        // 0xFFFF (read as -1) marks a failed reading; it is reported once and
                        // suppresses every later event of this cycle, as in CutoMeasurement.
                        if (rawData == -1 && !failed)
                        {
                            failed = true;
                            broadCast?.OnCutoMiniMeasurement(new CutometerMiniMeasurementEventArgs() { step = CutometerMeasurementEventArgs.StepType.Failure, Probe = this });
                        }
                        if (!failed)
                        {
                            double pressure = Util.IntFromTwoByte(dataBlock[6], dataBlock[7]) / 10.0;
                            broadCast?.OnCutoMiniMeasurement(new CutometerMiniMeasurementEventArgs(new ProbeState(dataBlock[3]), counter, pressure, rawData / 1000.0, dataBlock) { Probe = this });
                        }
                    }
                    else if (marker == 0xB4)
                    {
                        // End block: 0xB4 and one more byte, as in CutoMeasurement.
                        if (dataBuffer.Count < 2)
                            continue;
                        var dataBlock = Util.DequeueRange(dataBuffer, 2);
                        if (!failed)
                            broadCast?.OnCutoMiniMeasurement(new CutometerMiniMeasurementEventArgs() { step = CutometerMeasurementEventArgs.StepType.End, buffer = dataBlock, Probe = this });
                        return;
                    }
                    else
                    {
                        // Not the start of a block: dropped so the stream can resynchronise.
                        dataBuffer.Dequeue();
                    }
                }
            }
            finally
            {
                RequestStartMeasurement = false;
            }
        }
    }
}
