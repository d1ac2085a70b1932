/*
 * Wraps raw probe objects into serializable wrapper objects, each built from the probe, a computed
 * probe category and the shared MPA instance. The category comes from looking up the probe's
 * TypeId in Factory.Sids and Factory.Mids. For cutometers it is then overridden based on whether
 * the MPA reports dual availability. A probe whose runtime type has no case yields null, and
 * WrapProbes drops such nulls while keeping input order. ProbeViewModelFactory then converts the
 * resulting wrappers into view models.
 */
using JALDATIX;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace CutometerAnalysis
{
    internal static class ProbeWrapperFactory
    {
        /// <summary>
        /// Makes one pass over the input, and an empty sequence gives an empty list. The same mpa
        /// is passed to every wrapper, so all wrappers built in one call share one MPA reference.
        /// </summary>
        public static List<IProbeWrapper> WrapProbes(IEnumerable<Probe> probes, MPA mpa)
        {
            var wrapperlist = new List<IProbeWrapper>();

            foreach (var probe in probes)
            {
                var wrapper = WrapProbe(probe, mpa);
                if (wrapper != null)
                {
                    wrapperlist.Add(wrapper);
                }
            }
            return wrapperlist;
        }
        public static IProbeWrapper WrapProbe(Probe probe, MPA mpa)
        {
            // Undefined remains when the TypeId appears in neither list. Sids is checked first, so
            // a TypeId present in both lists is classed as Scientific, never Marketing.
            var type = ProbeType.Undefined;
            if (Factory.Sids.Any(p => p == probe.TypeId))
            {
                type = ProbeType.Scientific;
            }
            else if (Factory.Mids.Any(p => p == probe.TypeId))
            {
                type = ProbeType.Marketing;
            }

            // Runs after the list lookup and replaces its result for any Cutometer. A Cutometer
            // whose TypeId is in Sids still ends up as CutoDual or CutoMono, decided only by
            // mpa.IsCutoDualAvailable.
            if (probe is Cutometer)
            {
                type = mpa.IsCutoDualAvailable ? ProbeType.CutoDual : ProbeType.CutoMono;
            }

            // Type patterns are checked in order and the first match wins. C# rejects a case made
            // unreachable by an earlier one, so a derived probe class cannot be listed after its
            // base class here. The computed type and mpa go to every wrapper constructor
            // unchanged.
            switch (probe)
            {
                case Sebumeter sebumeter:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.SM815Wrapper(sebumeter, type, mpa);
                case Meibometer meibometer:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MB560Wrapper(meibometer, type, mpa);
                case Corneometer corneometer:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CM825Wrapper(corneometer, type, mpa);
                case Mexameter mexameter:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MX18Wrapper(mexameter, type, mpa);
                case Colormeter colormeter:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CL400Wrapper(colormeter, type, mpa);
                case ColorimeterFlex colorimeterFlex:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CL440Wrapper(colorimeterFlex, type, mpa);
                case Glossymeter glossymeter:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.GL200Wrapper(glossymeter, type, mpa);
                case Thermometer thermometer:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.ST500Wrapper(thermometer, type, mpa);
                case ThermoHygrometer thermoHygrometer:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.RTH100Wrapper(thermoHygrometer, type, mpa);
                case Phmeter phmeter:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.PH905Wrapper(phmeter, type, mpa);
                case Cutometer cutometer:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MPA580Wrapper(cutometer, type, mpa);
                case Indentometer indentometer:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.IDM800Wrapper(indentometer, type, mpa);
                case Frictiometer frictiometer:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.FR700Wrapper(frictiometer, type, mpa);
                case Tewameter tewameter:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TM300Wrapper(tewameter, type, mpa);
                case InvitroTewameter invitroTewameter:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.VT310Wrapper(invitroTewameter, type, mpa);
                case TewameterProviskin tewameterProviskin:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TMPSWrapper(tewameterProviskin, type, mpa);
                case TewameterTriple tewameterTriple:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TM330TWrapper(tewameterTriple, type, mpa);
                case TewameterNano tewameterNano:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TMNanoWrapper(tewameterNano, type, mpa);
                case TewameterHex tewameterHex:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TMHexWrapper(tewameterHex, type, mpa);
                case CutometerMini cutometerMini:
                    return new JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CTMiniWrapper(cutometerMini, type, mpa);
                default:
                    return null;
            }
        }
    }
}
