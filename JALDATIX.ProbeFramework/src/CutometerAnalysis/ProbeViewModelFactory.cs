/*
 * Turns probe wrappers into their view models, either from existing wrappers or straight from raw
 * probes by first passing them through ProbeWrapperFactory. Each wrapper class is matched by type
 * pattern to one view model class, whose constructor receives the wrapper. A wrapper or probe that
 * no switch case recognises yields null. The list methods drop those nulls instead of failing, so
 * output lists can be shorter than their inputs while keeping input order. The class holds no
 * state.
 */
using System.Collections.Generic;
using JALDATIX;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.ViewModel.ProbeWrapper;

namespace CutometerAnalysis
{
    internal static class ProbeViewModelFactory
    {
        /// <summary>
        /// Walks the input once, keeping order. For example, three wrappers where the middle one
        /// has no matching case give a two-element list holding the first and third view models. An
        /// empty input gives an empty list, never null.
        /// </summary>
        public static List<IProbeWrapperViewModel> ToViewModels(IEnumerable<IProbeWrapper> probeWrappers)
        {
            var probeWrapperViewModels = new List<IProbeWrapperViewModel>();
            foreach (var probeWrapper in probeWrappers)
            {
                var viewModel = ToViewModel(probeWrapper);
                if (viewModel != null)
                {
                    probeWrapperViewModels.Add(viewModel);
                }
            }
            return probeWrapperViewModels;
        }

        /// <summary>
        /// Type patterns never match null, so a null wrapper falls to default and returns null.
        /// </summary>
        public static IProbeWrapperViewModel ToViewModel(IProbeWrapper probeWrapper)
        {
            // Cases test the runtime type of the wrapper in order and stop at the first match. A
            // wrapper class with no case here maps to null, so ToViewModels silently leaves it out
            // of the list.
            switch (probeWrapper)
            {
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.SM815Wrapper sebumeter:
                    return new SM815WrapperViewModel(sebumeter);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MB560Wrapper meibometer:
                    return new MB560WrapperViewModel(meibometer);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CM825Wrapper corneometer:
                    return new CM825WrapperViewModel(corneometer);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MX18Wrapper mexameter:
                    return new MX18WrapperViewModel(mexameter);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CL400Wrapper colormeter:
                    return new CL400WrapperViewModel(colormeter);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CL440Wrapper colorimeterFlex:
                    return new CL440WrapperViewModel(colorimeterFlex);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.GL200Wrapper glossymeter:
                    return new GL200WrapperViewModel(glossymeter);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.ST500Wrapper thermometer:
                    return new ST500WrapperViewModel(thermometer);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.PH905Wrapper phmeter:
                    return new PH905WrapperViewModel(phmeter);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.MPA580Wrapper cutometer:
                    return new MPA580WrapperViewModel(cutometer);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.IDM800Wrapper indentometer:
                    return new IDM800WrapperViewModel(indentometer);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.FR700Wrapper frictiometer:
                    return new FR700WrapperViewModel(frictiometer);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TM300Wrapper tewameter:
                    return new TM300WrapperViewModel(tewameter);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.VT310Wrapper invitroTewameter:
                    return new VT310WrapperViewModel(invitroTewameter);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TMPSWrapper tewameterProviskin:
                    return new TMPSWrapperViewModel(tewameterProviskin);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TM330TWrapper tewameterTriple:
                    return new TM330TWrapperViewModel(tewameterTriple);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TMNanoWrapper tewameterNano:
                    return new TMNanoWrapperViewModel(tewameterNano);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.TMHexWrapper tewameterHex:
                    return new TMHexWrapperViewModel(tewameterHex);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.RTH100Wrapper thermoHygrometer:
                    return new RTH100WrapperViewModel(thermoHygrometer);
                case JALDATIX.ProbeFramework.Serializables.ProbeWrapper.CTMiniWrapper cutometerMini:
                    return new CTMiniWrapperViewModel(cutometerMini);
                default:
                    return null;
            }
        }

        //Directe from List<JALDATIX.Probes>
        public static List<IProbeWrapperViewModel> WrapAndConvertProbes(IEnumerable<Probe> probes, MPA mpa)
        {
            // Filters in two stages: WrapProbe first drops the probes it does not recognise, then
            // ToViewModel drops the wrappers it does not recognise. A probe must therefore be
            // handled by both switches to appear in the result.
            return ToViewModels(ProbeWrapperFactory.WrapProbes(probes, mpa));
        }

        public static IProbeWrapperViewModel WrapAndConvertProbe(Probe probe, MPA mpa)
        {
            // Returns null when the probe has no wrapper case or the resulting wrapper has no view
            // model case. A null wrapper from the first stage reaches the default branch of
            // ToViewModel.
            return ToViewModel(ProbeWrapperFactory.WrapProbe(probe, mpa));
        }
    }
}
