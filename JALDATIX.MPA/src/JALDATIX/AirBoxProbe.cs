/*
 * Drives an air-box probe over its port by setting auto-mode parameters, sending single status and
 * value commands, and reading measured values. Each method packs a command byte and its arguments
 * for GetPort().DoCommand, whose first argument matches the reply bytes indexed afterwards.
 * Pressures travel halved in one byte, and times travel in 10 ms steps in two bytes.
 */
using System.Threading;

namespace JALDATIX
{
    internal class AirBoxProbe : ProbeEx
    {
        internal AirBoxProbe(CKPort port, int typeId, string name, string sn, string version, byte address) :
            base(port, typeId, name, sn, version, address)
        {
        }
        internal void SetAutoModeParams(CutometerAutoMode autoMode, byte Repetition, int Pressure, int Atime, int Btime)
        {
            // Pressure is clamped to 0..500 mBar and sent halved so it fits in one byte, so 300
            // becomes 150. Times go out in 10 ms units, so 1000 ms becomes 100.
            Pressure = Util.Clamp(0, 500, Pressure);
            byte[] abt = Util.TwoBytesFromInt(Atime / 10);
            byte[] bbt = Util.TwoBytesFromInt(Btime / 10);

            GetPort().DoCommand(9, new byte[] { AirBoxCmd.CmdStartTimer, (byte)autoMode, Repetition, (byte)(Pressure / 2), abt[0], abt[1], bbt[0], bbt[1] });
            Thread.Sleep(10);
        }

        internal override void WriteStatus(byte chnID)
        {
            base.WriteStatus(chnID);
            new ProbeState(GetPort().DoCommand(2, new byte[] { chnID })[1]);
        }
        internal override void WriteBytesStatus(byte[] onCommand)
        {
            base.WriteBytesStatus(onCommand);
            GetPort().DoCommand(1 + onCommand.Length, onCommand);
        }

        internal override void WriteStatusWithValue(byte chnID, int pressure)
        {
            // nur B3 wird unterstützt
            if (AirBoxCmd.CmdSetValue != chnID)
                return;
            base.WriteStatusWithValue(chnID, pressure);
            // Pressure is clamped and then halved to fit in one byte, so 620 becomes 500 and is
            // sent as 250.
            pressure = Util.Clamp(0, 500, pressure);
            pressure /= 2;
            GetPort().DoCommand(3, new byte[] { AirBoxCmd.CmdSetValue, (byte)pressure });
        }
        /// <summary>
        /// Messen von RAW-Messungen: G,P,D
        /// </summary>
        /// <param name="measureType">The measure type.</param>
        /// <returns></returns>
        internal ProbeMeasureValue ReadValue(byte measureType)
        {
            ProbeState ps = SelectProbe();
            if (ps.isError)
                ReadError();
            double d;
            if (AirBoxCmd.CmdMeasure == measureType)
            {
                byte[] res = GetPort().DoCommand(3, new byte[] { measureType });
                // The one-byte reply is doubled, so a byte of 150 yields 300.
                d = res[2] * 2;    // G Gerätegröße
                return new ProbeMeasureValue(ps, new double[] { d });
            }
            else
            {
                byte[] res = GetPort().DoCommand(4, new byte[] { measureType });
                d = Util.IntFromTwoByte(res[2], res[3]);    // P Peak, D Distance
                return new ProbeMeasureValue(ps, new double[] { d });
            }
        }
    }
}
