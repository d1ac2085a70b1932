/*
 * Maps probe objects to ProbeDetect values and uses that mapping to test a probe against a list of
 * detectable kinds. Probe types not covered by the switch map to null.
 */
using System.Linq;
using JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

namespace JALDATIX.ProbeFramework.Extensions
{
    public static class ProbeExtensions
    {
        public static bool IsDetectableProbe(this Probe probe, ProbeFramework.Definitions.Enums.ProbeDetect[] detectableProbes)
        {
            // An empty array acts as no filter and accepts every probe. Otherwise the probe must
            // map to one of the listed values, and a probe that maps to null equals no enum value,
            // so it is rejected. For example, a Corneometer passes with {CM825, MX18}, fails with
            // {MX18} and passes with {}. ProbeToDetection is re-run for each array element
            // compared.
            return !detectableProbes.Any() || detectableProbes.Any(p => p == probe.ProbeToDetection());
        }

        public static ProbeFramework.Definitions.Enums.ProbeDetect? ProbeToDetection(this Probe probe)
        {
            // Each case returns the model code matching the wrapper class that ProbeWrapperFactory
            // builds for the same probe type, such as Cutometer to MPA580. A probe class missing
            // here returns null even if it can be wrapped.
            switch (probe)
            {
                case Sebumeter sebumeter:
                    return Definitions.Enums.ProbeDetect.SM815;
                case Meibometer meibometer:
                    return Definitions.Enums.ProbeDetect.MB560;
                case Corneometer corneometer:
                    return Definitions.Enums.ProbeDetect.CM825;
                case Mexameter mexameter:
                    return Definitions.Enums.ProbeDetect.MX18;
                case Colormeter colormeter:
                    return Definitions.Enums.ProbeDetect.CL400;
                case ColorimeterFlex colorimeterFlex:
                    return Definitions.Enums.ProbeDetect.CL440;
                case Glossymeter glossymeter:
                    return Definitions.Enums.ProbeDetect.GL200;
                case Thermometer thermometer:
                    return Definitions.Enums.ProbeDetect.ST500;
                case ThermoHygrometer thermoHygrometer:
                    return Definitions.Enums.ProbeDetect.RTH100;
                case Phmeter phmeter:
                    return Definitions.Enums.ProbeDetect.PH905;
                case Cutometer cutometer:
                    return Definitions.Enums.ProbeDetect.MPA580;
                case Indentometer indentometer:
                    return Definitions.Enums.ProbeDetect.IDM800;
                case Frictiometer frictiometer:
                    return Definitions.Enums.ProbeDetect.FR700;
                case Tewameter tewameter:
                    return Definitions.Enums.ProbeDetect.TM300;
                case InvitroTewameter invitroTewameter:
                    return Definitions.Enums.ProbeDetect.VT310;
                case TewameterProviskin tewameterProviskin:
                    return Definitions.Enums.ProbeDetect.TMPS;
                case TewameterTriple tewameterTriple:
                    return Definitions.Enums.ProbeDetect.TM330T;
                case TewameterNano tewameterNano:
                    return Definitions.Enums.ProbeDetect.TMNano;
                case TewameterHex tewameterHex:
                    return Definitions.Enums.ProbeDetect.TMHex;
                case CutometerMini cutometerMini:
                    return Definitions.Enums.ProbeDetect.CTMini;
                default:
                    return null;
            }
        }
    }
}
