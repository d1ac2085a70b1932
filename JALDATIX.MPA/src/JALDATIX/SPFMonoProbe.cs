
namespace JALDATIX
{
    /// <summary>
    /// SPF mono class for communicating to an actual SPF mono probe
    /// </summary>
    public class SPFMonoProbe : SPFMonoBase
    {
        public SPFMonoProbe(CKPort port, int typeId, string name, string sn, string version, byte address)
            : base(port, typeId, name, sn, version, address)
        {
            // Construction talks to the probe. It needs an open port and blocks until init and the
            // calibration read finish.
            HandleProbeInitializationAndCalibration();
        }
        
        public void SetTopiPenType(TopiPenType topiPenType)
        {
            TopiPenType = topiPenType;
        }
    }
}
