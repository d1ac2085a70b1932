/*
 * Sends the auto-mode setup command to an air-control probe, packing the mode, repetition count,
 * pressure and two timings into one eight-byte command.
 */
namespace JALDATIX
{
    public class AirControl : Probe
    {
        public enum AutoMode : byte
        {
            M1_MiddleBottom = 0x01,
            M2_UpDownBottom = 0x02,
            M3_MiddleDown = 0x03,
            M4_UpBottom = 0x04,
        }
        internal AirControl(CKPort port, int typeId, string name, string sn, string version, byte address) :
            base(port, typeId, name, sn, version, address)
        {
        }
        public void SetAutoMode(AutoMode autoMode, byte Repetition, int Pressure, int Atime, int Btime)
        {
            Pressure = Util.Clamp(0, 500, Pressure);
            // Times are clamped to 0..6000 ms before the 10 ms division, so at most 600 goes into
            // the two bytes. Pressure is clamped to 0..500 and sent halved.
            Atime = Util.Clamp(0, 6000, Atime);
            Btime = Util.Clamp(0, 6000, Btime);
            byte[] abt = Util.TwoBytesFromInt(Atime / 10);
            byte[] bbt = Util.TwoBytesFromInt(Btime / 10);
            GetPort().DoCommand(9, new byte[] { 0xB2, (byte)autoMode, Repetition, (byte)(Pressure / 2), abt[0], abt[1], bbt[0], bbt[1] });
        }
    }
}
