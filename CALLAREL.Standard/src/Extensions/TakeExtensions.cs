/*
 * Builds lists of analysis take view models, either from stored takes or from what is connected:
 * probe wrappers, cameras, a combined MDSDevice, a networked MeasurementTcpClient, or a set of ROI
 * polygons for Visioface. There are two families, free analysis and skin type. In the free family
 * most analyses are first checked against an incompatible-measure-point array. In the skin-type
 * family no such check runs. Stored takes go through a type switch that returns null for unmatched
 * types, and the list wrappers drop those nulls. The device-list builders collect candidates and
 * then, when advanced settings are active, keep only the types named in one of three settings
 * lists; the Facial Skin Tour helpers at the end forward to the skin-type builders.
 */
using JALDATIX.Device.Camera;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Entities;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.Standard.Extensions
{
    /// <summary>
    /// Extension methods that create analysis take view models from takes and devices.
    /// </summary>
    internal static class TakeExtensions
    {
        #region Offline Sync:

        /// <summary>
        /// Converts stored takes for free-analysis screens, passing the same age group to every
        /// view model and keeping input order for the takes that map. For example, a
        /// MoistureAnalysisETake, a ComplexionAnalysisETake and a SpotsAnalysisETake give two view
        /// models, moisture then spots. Unlike the live device lists, no advanced-settings filter
        /// runs here, so a stored take still appears even if its analysis type is switched off. A
        /// null sequence throws from Select.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModelList(this IEnumerable<ITake> takes, AgeGroup ageGroup)
        {
            // Takes of types with no matching case map to null and are dropped by OfType, so the
            // list can be shorter than the input and never holds nulls.
            return takes.Select(take =>
                   ToSkinAnalysisETakeViewModel(take, ageGroup)).OfType<SkinAnalysisETakeViewModelBase>().ToList();
        }

        /// <summary>
        /// A null take matches no type pattern and reaches the default branch, so it gives null
        /// rather than an exception.
        /// </summary>
        public static SkinAnalysisETakeViewModelBase ToSkinAnalysisETakeViewModel(this ITake take, AgeGroup ageGroup)
        {
            // Each stored take type maps to its free-analysis view model. Microcirculation,
            // Complexion and CrowsFeet have no case here and are dropped, even though they map in
            // the skin-type switch below.
            switch (take)
            {
                // Each stored-take case passes only the typed take and the age group. No wrapper,
                // camera or device argument is given, unlike the constructors used in the
                // live-analysis region further down.
                case BarrierAnalysisETake barrierAnalysisETake:
                    return new BarrierFreeAnalysisETakeViewModel(barrierAnalysisETake, ageGroup);
                case ElasticityAnalysisETake elasticityAnalysisETake:
                    return new ElasticityFreeAnalysisETakeViewModel(elasticityAnalysisETake, ageGroup);
                case MoistureAnalysisETake moistureAnalysisETake:
                    return new MoistureFreeAnalysisETakeViewModel(moistureAnalysisETake, ageGroup);
                case PhValueAnalysisETake phValueAnalysisETake:
                    return new PhValueFreeAnalysisETakeViewModel(phValueAnalysisETake, ageGroup);
                case PigmentationAnalysisETake pigmentationAnalysisETake:
                    return new PigmentationFreeAnalysisETakeViewModel(pigmentationAnalysisETake, ageGroup);
                case RednessAnalysisETake rednessAnalysisETake:
                    return new RednessFreeAnalysisETakeViewModel(rednessAnalysisETake, ageGroup);
                case SebumAnalysisETake sebumAnalysisETake:
                    return new SebumFreeAnalysisETakeViewModel(sebumAnalysisETake, ageGroup);
                case TemperatureAnalysisETake temperatureAnalysisETake:
                    return new TemperatureFreeAnalysisETakeViewModel(temperatureAnalysisETake, ageGroup);
                case DesquamationAnalysisETake desquamationAnalysisETake:
                    return new DesquamationFreeAnalysisETakeViewModel(desquamationAnalysisETake, ageGroup);
                case FreeImageAnalysisETake freeImageAnalysisETake:
                    return new FreeImageFreeAnalysisETakeViewModel(freeImageAnalysisETake, ageGroup);
                case PoresAnalysisETake poresAnalysisETake:
                    return new PoresFreeAnalysisETakeViewModel(poresAnalysisETake, ageGroup);
                case PorphyrinAnalysisETake porphyrinAnalysisETake:
                    return new PorphyrinFreeAnalysisETakeViewModel(porphyrinAnalysisETake, ageGroup);
                case SebufixAnalysisETake sebufixAnalysisETake:
                    return new SebufixFreeAnalysisETakeViewModel(sebufixAnalysisETake, ageGroup);
                case SpotsAnalysisETake spotsAnalysisETake:
                    return new SpotsFreeAnalysisETakeViewModel(spotsAnalysisETake, ageGroup);
                case WrinklesAnalysisETake wrinklesAnalysisETake:
                    return new WrinklesFreeAnalysisETakeViewModel(wrinklesAnalysisETake, ageGroup);
                // Unknown take types return null; single-item callers must handle null themselves,
                // while the list wrappers filter it out.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Follows the same drop-and-filter pattern as the free-analysis list, but goes through the
        /// skin-type switch. A stored TemperatureAnalysisETake, for example, is dropped here, while
        /// it maps in the free-analysis list. As there, no settings filter is applied.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModelList(this IEnumerable<ITake> takes, AgeGroup ageGroup)
        {
            // OfType removes the nulls from unmatched takes before ToList, so callers can iterate
            // without null checks.
            return takes.Select(take =>
                   ToSkinTypeAnalysisETakeViewModel(take, ageGroup)).OfType<SkinAnalysisETakeViewModelBase>().ToList();
        }

        /// <summary>
        /// The skin-type mapping differs from the free-analysis one: it adds Microcirculation,
        /// Complexion and CrowsFeet, and has no Temperature, FreeImage or Wrinkles case, so those
        /// takes return null here.
        /// </summary>
        public static SkinAnalysisETakeViewModelBase ToSkinTypeAnalysisETakeViewModel(this ITake take, AgeGroup ageGroup)
        {
            switch (take)
            {
                case BarrierAnalysisETake barrierAnalysisETake:
                    return new BarrierSkinTypeAnalysisETakeViewModel(barrierAnalysisETake, ageGroup);
                case ElasticityAnalysisETake elasticityAnalysisETake:
                    return new ElasticitySkinTypeAnalysisETakeViewModel(elasticityAnalysisETake, ageGroup);
                // This is the stored counterpart of the live skin-type path, where an ST500Wrapper
                // or the ST_500 probe name creates a MicrocirculationAnalysisETake.
                case MicrocirculationAnalysisETake microcirculationAnalysisETake:
                    return new MicrocirculationSkinTypeAnalysisETakeViewModel(microcirculationAnalysisETake, ageGroup);
                case MoistureAnalysisETake moistureAnalysisETake:
                    return new MoistureSkinTypeAnalysisETakeViewModel(moistureAnalysisETake, ageGroup);
                case PhValueAnalysisETake phValueAnalysisETake:
                    return new PhValueSkinTypeAnalysisETakeViewModel(phValueAnalysisETake, ageGroup);
                case PigmentationAnalysisETake pigmentationAnalysisETake:
                    return new PigmentationSkinTypeAnalysisETakeViewModel(pigmentationAnalysisETake, ageGroup);
                case RednessAnalysisETake rednessAnalysisETake:
                    return new RednessSkinTypeAnalysisETakeViewModel(rednessAnalysisETake, ageGroup);
                case SebumAnalysisETake sebumAnalysisETake:
                    return new SebumSkinTypeAnalysisETakeViewModel(sebumAnalysisETake, ageGroup);
                // Complexion and CrowsFeet takes are the ones created by the camera and
                // combined-device skin-type builders below, so takes saved from those builders map
                // back here.
                case ComplexionAnalysisETake complexionAnalysisETake:
                    return new ComplexionSkinTypeAnalysisETakeViewModel(complexionAnalysisETake, ageGroup);
                case CrowsFeetAnalysisETake crowsFeetAnalysisETake:
                    return new CrowsFeetSkinTypeAnalysisETakeViewModel(crowsFeetAnalysisETake, ageGroup);
                case DesquamationAnalysisETake desquamationAnalysisETake:
                    return new DesquamationSkinTypeAnalysisETakeViewModel(desquamationAnalysisETake, ageGroup);
                case PoresAnalysisETake poresAnalysisETake:
                    return new PoresSkinTypeAnalysisETakeViewModel(poresAnalysisETake, ageGroup);
                case PorphyrinAnalysisETake porphyrinAnalysisETake:
                    return new PorphyrinSkinTypeAnalysisETakeViewModel(porphyrinAnalysisETake, ageGroup);
                case SebufixAnalysisETake sebufixAnalysisETake:
                    return new SebufixSkinTypeAnalysisETakeViewModel(sebufixAnalysisETake, ageGroup);
                case SpotsAnalysisETake spotsAnalysisETake:
                    return new SpotsSkinTypeAnalysisETakeViewModel(spotsAnalysisETake, ageGroup);
                default:
                    return null;
            }
        }

        /// <summary>
        /// OfType keeps only VisiofaceSkinAnalysisETakeViewModelBase results, so a mixed list of
        /// takes can be passed to each stored-take converter. Each converter keeps only what its
        /// own switch recognizes. No settings filter runs on stored Visioface takes.
        /// </summary>
        public static List<VisiofaceSkinAnalysisETakeViewModelBase> ToVisiofaceSkinAnalysisETakeViewModelList(
            this IEnumerable<ITake> takes, AgeGroup ageGroup)
        {
            // Input order is kept among the matching takes; for example, a Visioface wrinkles take
            // followed by a pores take gives wrinkles then pores.
            return takes.Select(take =>
                   ToVisiofaceSkinAnalysisETakeViewModel(take, ageGroup)).OfType<VisiofaceSkinAnalysisETakeViewModelBase>()
                .ToList();
        }

        /// <summary>
        /// Visioface takes carry their own CaptureAngle, which is passed on so each view model
        /// keeps the angle it was recorded at.
        /// </summary>
        public static VisiofaceSkinAnalysisETakeViewModelBase ToVisiofaceSkinAnalysisETakeViewModel(this ITake take, AgeGroup ageGroup)
        {
            switch (take)
            {
                // The CaptureAngle argument is read from the same typed take that is being
                // wrapped, so the angle and the take cannot come from different sources.
                case VFComplexionAnalysisETake vFComplexionAnalysisETake:
                    return new VisiofaceComplexionAnalysisETakeViewModel(vFComplexionAnalysisETake, ageGroup,
                        vFComplexionAnalysisETake.CaptureAngle);
                case VFPoresAnalysisETake vFPoresAnalysisETake:
                    return new VisiofacePoresAnalysisETakeViewModel(vFPoresAnalysisETake, ageGroup, vFPoresAnalysisETake.CaptureAngle);
                case VFSpotsAnalysisETake vFSpotsAnalysisETake:
                    return new VisiofaceSpotsAnalysisETakeViewModel(vFSpotsAnalysisETake, ageGroup,
                        vFSpotsAnalysisETake.CaptureAngle);
                case VFWrinklesAnalysisETake vFWrinklesAnalysisETake:
                    return new VisiofaceWrinklesAnalysisETakeViewModel(vFWrinklesAnalysisETake, ageGroup,
                        vFWrinklesAnalysisETake.CaptureAngle);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes no age group, unlike the other stored-take converters, because the magnify view
        /// model constructor is called with the take alone.
        /// </summary>
        public static List<VisiofaceMagnifyAnalysisETakeViewModel> ToVisiofaceMagnifyAnalysisETakeViewModelList(this IEnumerable<ITake> takes)
        {
            return takes.Select(take =>
                   ToVisiofaceMagnifyAnalysisETakeViewModel(take)).OfType<VisiofaceMagnifyAnalysisETakeViewModel>()
                .ToList();
        }

        /// <summary>
        /// Only VFMagnifyETake maps; every other take returns null and is filtered out by the list
        /// wrapper.
        /// </summary>
        public static VisiofaceMagnifyAnalysisETakeViewModel ToVisiofaceMagnifyAnalysisETakeViewModel(this ITake take)
        {
            switch (take)
            {
                case VFMagnifyETake vfMagnifyETake:
                    return new VisiofaceMagnifyAnalysisETakeViewModel(vfMagnifyETake);
                default:
                    return null;
            }
        }

        #endregion

        #region Live Analyses:

        /// <summary>
        /// Each probe wrapper adds zero, one or two analyses. Results are concatenated in probe
        /// order and then filtered by the face/body settings list.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModelList(
           this IEnumerable<IProbeWrapper> probeWrappers, AgeGroup ageGroup, PhysicalMeasurePoint? measurePoint = null)
        {
            // Each per-wrapper call returns a list that never holds null, so AddRange needs no
            // extra filtering. Result order follows the wrappers, and within an MX18 wrapper
            // pigmentation comes before redness.
            var result = new List<SkinAnalysisETakeViewModelBase>();
            // A null entry in the sequence still calls the extension method safely: the switch
            // inside matches no type pattern on null and returns an empty list.
            foreach (var wrapper in probeWrappers)
                result.AddRange(wrapper.ToSkinAnalysisETakeViewModel(ageGroup, measurePoint));

            // Under advanced settings, only analyses whose SkinAnalysisType appears in
            // UsedFaceBodyMeasurementMeasurements survive. If none match, the list is emptied
            // rather than left unfiltered, so a user who switched everything off sees no analyses.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                // Worked example: a CM825 wrapper and an MX18 wrapper with no measure point give
                // moisture, pigmentation and redness. If the face/body list holds only the type
                // the redness view model reports, one item remains. If it holds none of the three
                // types, the result is empty.
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                // The settings are loaded on every call and read once per candidate; a settings
                // list that is null would throw here.
                var temp = result.Where((r) => settings.UsedFaceBodyMeasurementMeasurements.Contains(r.SkinAnalysisType)).ToList();
                // Both branches give the same result as assigning temp: a non-empty temp replaces
                // the list and an empty temp clears it. Either way the caller gets exactly the
                // filtered set.
                if (temp.Any()) result = temp;
                else result.Clear();
            }
            // The caller receives either the list built here or the filtered copy. Neither is held
            // anywhere else, so the caller owns it.
            return result;
        }

        /// <summary>
        /// Returns an empty list for unknown wrappers and for analyses blocked at the measure
        /// point. It never returns null, so the list callers need no null check.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModel(
           this IProbeWrapper probeWrapper, AgeGroup ageGroup, PhysicalMeasurePoint? measurePoint = null)
        {
            // A fresh list is created on every call, so the list callers can AddRange from it
            // without sharing state between wrappers.
            var result = new List<SkinAnalysisETakeViewModelBase>();

            switch (probeWrapper)
            {
                // Type patterns are tested in order, so a wrapper matching several cases takes
                // only the first. A new wrapper type that derives from a listed one must go above
                // its base.
                case CM825Wrapper corneometer:
                    // Each probe analysis has its own incompatible-points array in
                    // ApplicationConstants. When measurePoint is null, every check passes.
                    // Example: if the given point is listed in
                    // MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS, a CM825 wrapper yields an
                    // empty list.
                    if (ApplicationConstants.MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                        .IsCompatibleWithMeasurePoint(measurePoint))
                        result.Add(new MoistureFreeAnalysisETakeViewModel(
                            new MoistureAnalysisETake(), ageGroup, corneometer));
                    break;

                // The matched wrapper instance is given to the view model as its last argument,
                // along with a newly constructed take object. Each call therefore creates new take
                // objects and does not reuse earlier ones.
                case TM300Wrapper tewameter:
                    if (ApplicationConstants.BARRIER_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                        .IsCompatibleWithMeasurePoint(measurePoint))
                        result.Add(new BarrierFreeAnalysisETakeViewModel(
                            new BarrierAnalysisETake(), ageGroup, tewameter));
                    break;

                case SM815Wrapper sebumeter:
                    if (ApplicationConstants.SEBUM_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                        .IsCompatibleWithMeasurePoint(measurePoint))
                        result.Add(new SebumFreeAnalysisETakeViewModel(
                            new SebumAnalysisETake(), ageGroup, sebumeter));
                    break;

                // CutoProbeWrapperBase matches any derived cutometer wrapper.
                case CutoProbeWrapperBase cutometer:
                    // Example: a CutoProbeWrapperBase subtype at a point in the elasticity array
                    // gives nothing, even though the wrapper itself matched.
                    if (ApplicationConstants.ELASTICITY_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                        .IsCompatibleWithMeasurePoint(measurePoint))
                        result.Add(new ElasticityFreeAnalysisETakeViewModel(
                            new ElasticityAnalysisETake(), ageGroup, cutometer));
                    break;

                // One MX18 probe gives two analyses, pigmentation and redness, each with its own
                // measure-point check, so either can appear alone.
                case MX18Wrapper mexameter:
                    if (ApplicationConstants.PIGMENTATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                        .IsCompatibleWithMeasurePoint(measurePoint))
                        result.Add(new PigmentationFreeAnalysisETakeViewModel(
                            new PigmentationAnalysisETake(), ageGroup, mexameter));
                    if (ApplicationConstants.REDNESS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                        .IsCompatibleWithMeasurePoint(measurePoint))
                        result.Add(new RednessFreeAnalysisETakeViewModel(
                            new RednessAnalysisETake(), ageGroup, mexameter));
                    break;

                // In this free-analysis path the ST500 wrapper yields a temperature analysis; the
                // skin-type path below maps the same wrapper to microcirculation instead.
                case ST500Wrapper thermometer:
                    if (ApplicationConstants.TEMPERATURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                        .IsCompatibleWithMeasurePoint(measurePoint))
                        result.Add(new TemperatureFreeAnalysisETakeViewModel(
                            new TemperatureAnalysisETake(), ageGroup, thermometer));
                    break;

                // The pH analysis has no measure-point check and is offered at every spot.
                case PH905Wrapper phValueMeter:
                    result.Add(new PhValueFreeAnalysisETakeViewModel(
                            new PhValueAnalysisETake(), ageGroup, phValueMeter));
                    break;
            }

            // An unmatched wrapper, including a null one, reaches this point with the list still
            // empty.
            return result;
        }

        /// <summary>
        /// Same collect-then-filter pattern as the free-analysis list, but filtered by
        /// UsedFacialSkinTourMeasurements and with no measure-point check.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModelList(this
            IEnumerable<IProbeWrapper> probeWrappers, AgeGroup ageGroup)
        {
            // Wrapper order is kept here too, and an MX18 wrapper adds pigmentation then redness.
            // Because no measure point is involved, each recognized wrapper contributes all of its
            // analyses before filtering.
            var result = new List<SkinAnalysisETakeViewModelBase>();
            foreach (var wrapper in probeWrappers)
                result.AddRange(wrapper.ToSkinTypeAnalysisETakeViewModel(ageGroup));

            // This filter reads UsedFacialSkinTourMeasurements, not the face/body list. An
            // analysis switched off in one list can therefore still appear through the other path.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                // Example: a TM300 wrapper and an ST500 wrapper give barrier and microcirculation.
                // If the facial skin-tour list holds only the barrier type, the result is that
                // single item.
                var temp = result.Where((r) => settings.UsedFacialSkinTourMeasurements.Contains(r.SkinAnalysisType)).ToList();
                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        /// <summary>
        /// The skin-type analyses ignore the measure point, so every probe always adds its analyses
        /// here.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModel(
            this IProbeWrapper probeWrapper, AgeGroup ageGroup)
        {
            // The list is empty for null or unmatched wrappers and never null, which the list
            // overload relies on when it calls AddRange without a check.
            var result = new List<SkinAnalysisETakeViewModelBase>();

            switch (probeWrapper)
            {
                case CM825Wrapper corneometer:
                    result.Add(new MoistureSkinTypeAnalysisETakeViewModel(
                        new MoistureAnalysisETake(), ageGroup, corneometer));
                    break;

                case TM300Wrapper tewameter:
                    result.Add(new BarrierSkinTypeAnalysisETakeViewModel(
                        new BarrierAnalysisETake(), ageGroup, tewameter));
                    break;

                case SM815Wrapper sebumeter:
                    result.Add(new SebumSkinTypeAnalysisETakeViewModel(
                        new SebumAnalysisETake(), ageGroup, sebumeter));
                    break;

                case CutoProbeWrapperBase cutometer:
                    result.Add(new ElasticitySkinTypeAnalysisETakeViewModel(
                        new ElasticityAnalysisETake(), ageGroup, cutometer));
                    break;

                // Both MX18 view models get the same wrapper instance. They are distinguished only
                // by their take type and view-model class.
                case MX18Wrapper mexameter:
                    result.Add(new PigmentationSkinTypeAnalysisETakeViewModel(
                        new PigmentationAnalysisETake(), ageGroup, mexameter));
                    result.Add(new RednessSkinTypeAnalysisETakeViewModel(
                        new RednessAnalysisETake(), ageGroup, mexameter));
                    break;

                // A stored TemperatureAnalysisETake has no skin-type mapping, while this live path
                // yields microcirculation for the same wrapper type.
                case ST500Wrapper thermometer:
                    result.Add(new MicrocirculationSkinTypeAnalysisETakeViewModel(
                        new MicrocirculationAnalysisETake(), ageGroup, thermometer));
                    break;

                case PH905Wrapper phValueMeter:
                    result.Add(new PhValueSkinTypeAnalysisETakeViewModel(
                            new PhValueAnalysisETake(), ageGroup, phValueMeter));
                    break;
            }

            return result;
        }

        #region Visioscope:

        /// <summary>
        /// Local uEye cameras are told apart by runtime type, and networked ImagingTcpCamera by its
        /// CameraType. Both branches must offer the same analyses, so a change to one should be
        /// mirrored in the other.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModelList(
            this GenericCamera camera, AgeGroup ageGroup, PhysicalMeasurePoint? measurePoint = null)
        {
            // This single-camera method only builds the candidates. The settings filter runs in
            // the IEnumerable<GenericCamera> overload, so calling this method directly skips the
            // settings.
            var result = new List<SkinAnalysisETakeViewModelBase>();

            // The GenericUEye test comes first and the ImagingTcpCamera test second. A null
            // camera, or any other GenericCamera type, matches neither and gives an empty list.
            switch (camera)
            {
                case GenericUEye ueye:
                    // A GenericUEye that is neither a VisioScope nor a Visiopor falls through and
                    // adds nothing.
                    switch (ueye)
                    {
                        // There are six candidates in a fixed order: wrinkles, pores, spots,
                        // desquamation, sebufix and free image. Example: with measurePoint null,
                        // all six are added. At a point found only in the wrinkles array, five
                        // remain.
                        case VisioScope visioscope:
                            if (ApplicationConstants.WRINKLES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new WrinklesFreeAnalysisETakeViewModel(new WrinklesAnalysisETake(),
                                        ageGroup, visioscope));

                            if (ApplicationConstants.PORES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new PoresFreeAnalysisETakeViewModel(new PoresAnalysisETake(),
                                        ageGroup, visioscope));

                            if (ApplicationConstants.SPOTS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new SpotsFreeAnalysisETakeViewModel(new SpotsAnalysisETake(),
                                        ageGroup, visioscope));

                            if (ApplicationConstants.DESQUAMATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new DesquamationFreeAnalysisETakeViewModel(new DesquamationAnalysisETake(),
                                        ageGroup, visioscope));

                            if (ApplicationConstants.SEBUFIX_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new SebufixFreeAnalysisETakeViewModel(new SebufixAnalysisETake(),
                                        ageGroup, visioscope));

                            // Free image is added without a measure-point check, so a Visioscope
                            // always offers at least this analysis before settings filtering.
                            result.Add(new FreeImageFreeAnalysisETakeViewModel(new FreeImageAnalysisETake(),
                                    ageGroup, visioscope));

                            break;
                        // A Visiopor gives only the porphyrin analysis. A point in
                        // PORPHYRIN_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS therefore leaves this
                        // camera with nothing.
                        case Visiopor visiopor:
                            if (ApplicationConstants.PORPHYRIN_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new PorphyrinFreeAnalysisETakeViewModel(
                                        new PorphyrinAnalysisETake(), ageGroup, visiopor));
                            break;
                    }
                    break;
                // The networked camera is chosen by CameraType rather than runtime type. The same
                // ImagingTcpCamera instance is given to every view model in the branch.
                case ImagingTcpCamera visioscopeOnline:
                    // Camera types other than Visioscope and Visiopor add nothing and give an
                    // empty list.
                    switch (visioscopeOnline.CameraType)
                    {
                        case ImgCamType.Visioscope:

                            // These use the same checks, in the same order, as the local
                            // VisioScope branch, so one measure point gives the same analyses from
                            // either kind of camera.
                            if (ApplicationConstants.WRINKLES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new WrinklesFreeAnalysisETakeViewModel(new WrinklesAnalysisETake(),
                                        ageGroup, visioscopeOnline));

                            if (ApplicationConstants.PORES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new PoresFreeAnalysisETakeViewModel(new PoresAnalysisETake(),
                                        ageGroup, visioscopeOnline));

                            if (ApplicationConstants.SPOTS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new SpotsFreeAnalysisETakeViewModel(new SpotsAnalysisETake(),
                                        ageGroup, visioscopeOnline));

                            if (ApplicationConstants.DESQUAMATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new DesquamationFreeAnalysisETakeViewModel(new DesquamationAnalysisETake(),
                                        ageGroup, visioscopeOnline));

                            if (ApplicationConstants.SEBUFIX_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new SebufixFreeAnalysisETakeViewModel(new SebufixAnalysisETake(),
                                        ageGroup, visioscopeOnline));

                            // As in the local branch, free image is added without a check, so a
                            // Visioscope-type networked camera never gives an empty list here.
                            result.Add(new FreeImageFreeAnalysisETakeViewModel(new FreeImageAnalysisETake(),
                                ageGroup, visioscopeOnline));

                            break;
                        case ImgCamType.Visiopor:
                            if (ApplicationConstants.PORPHYRIN_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                                    .IsCompatibleWithMeasurePoint(measurePoint))
                                result.Add(
                                    new PorphyrinFreeAnalysisETakeViewModel(
                                        new PorphyrinAnalysisETake(), ageGroup, visioscopeOnline));
                            break;
                    }
                    break;
            }

            // The list may be empty but is never null.
            return result;
        }

        /// <summary>
        /// The single-camera overload never returns null, so the null check in the loop only guards
        /// against other overloads.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModelList(
           this IEnumerable<GenericCamera> cameras,
           AgeGroup ageGroup,
           PhysicalMeasurePoint? measurePoint = null)
        {
            // Camera order sets result order, and each camera's analyses stay grouped together in
            // the merged list.
            var result = new List<SkinAnalysisETakeViewModelBase>();
            foreach (var camera in cameras)
            {
                var analyses = camera.ToSkinAnalysisETakeViewModelList(ageGroup, measurePoint);
                if (analyses != null) result.AddRange(analyses);
            }

            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                // Worked example: a VisioScope and a Visiopor with measurePoint null give seven
                // candidates, the six VisioScope analyses followed by porphyrin, before this
                // filter runs.
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                // Camera analyses are filtered by the same face/body settings list as the probe
                // analyses.
                var temp = result.Where((r) => settings.UsedFaceBodyMeasurementMeasurements.Contains(r.SkinAnalysisType)).ToList();

                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Skin-type camera analyses add CrowsFeet and Complexion and have no Wrinkles or
        /// FreeImage. There is no measure-point filtering here and no settings filtering at the
        /// single-camera level; settings are applied only in the list overload.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModelList(
            this GenericCamera camera, AgeGroup ageGroup)
        {
            // Six analyses are built for a VisioScope and one for a Visiopor, with no checks. The
            // VisioScope order is pores, spots, crows feet, complexion, desquamation, sebufix.
            var result = new List<SkinAnalysisETakeViewModelBase>();

            switch (camera)
            {
                // As in the free-analysis camera method, a GenericUEye that is neither VisioScope
                // nor Visiopor adds nothing.
                case GenericUEye ueye:
                    switch (ueye)
                    {
                        case VisioScope visioscope:
                            result.Add(
                                new PoresSkinTypeAnalysisETakeViewModel(new PoresAnalysisETake(), ageGroup,
                                    visioscope));
                            result.Add(
                                new SpotsSkinTypeAnalysisETakeViewModel(new SpotsAnalysisETake(), ageGroup,
                                    visioscope));
                            result.Add(
                                new CrowsFeetSkinTypeAnalysisETakeViewModel(new CrowsFeetAnalysisETake(), ageGroup,
                                    visioscope));
                            result.Add(
                                new ComplexionSkinTypeAnalysisETakeViewModel(new ComplexionAnalysisETake(), ageGroup,
                                    visioscope));
                            result.Add(
                                new DesquamationSkinTypeAnalysisETakeViewModel(new DesquamationAnalysisETake(),
                                    ageGroup,
                                    visioscope));
                            result.Add(
                                new SebufixSkinTypeAnalysisETakeViewModel(new SebufixAnalysisETake(),
                                    ageGroup,
                                    visioscope));
                            break;
                        case Visiopor visiopor:
                            result.Add(
                                new PorphyrinSkinTypeAnalysisETakeViewModel(
                                    new PorphyrinAnalysisETake(), ageGroup, visiopor));
                            break;
                    }
                    break;
                // The networked branch mirrors the local one by CameraType. Other camera types
                // leave the list empty.
                case ImagingTcpCamera visioscopeOnline:
                    switch (visioscopeOnline.CameraType)
                    {
                        case ImgCamType.Visioscope:
                            result.Add(
                                new PoresSkinTypeAnalysisETakeViewModel(new PoresAnalysisETake(), ageGroup,
                                    visioscopeOnline));
                            result.Add(
                                new SpotsSkinTypeAnalysisETakeViewModel(new SpotsAnalysisETake(), ageGroup,
                                    visioscopeOnline));
                            result.Add(
                                new CrowsFeetSkinTypeAnalysisETakeViewModel(new CrowsFeetAnalysisETake(), ageGroup,
                                    visioscopeOnline));
                            result.Add(
                                new ComplexionSkinTypeAnalysisETakeViewModel(new ComplexionAnalysisETake(), ageGroup,
                                    visioscopeOnline));
                            result.Add(
                                new DesquamationSkinTypeAnalysisETakeViewModel(new DesquamationAnalysisETake(),
                                    ageGroup,
                                    visioscopeOnline));
                            result.Add(
                                new SebufixSkinTypeAnalysisETakeViewModel(new SebufixAnalysisETake(),
                                    ageGroup,
                                    visioscopeOnline));
                            break;
                        case ImgCamType.Visiopor:
                            result.Add(
                                new PorphyrinSkinTypeAnalysisETakeViewModel(
                                    new PorphyrinAnalysisETake(), ageGroup, visioscopeOnline));
                            break;
                    }
                    break;
            }

            // The list is never null, so the null check in the collection overload never fires for
            // this method.
            return result;
        }

        /// <summary>
        /// The settings filter is applied once, after all cameras are merged.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModelList(
            this IEnumerable<GenericCamera> cameras,
            AgeGroup ageGroup)
        {
            // GetGenericCameraProbeTakes wraps a single camera in an array to reach this overload,
            // so even a lone camera goes through the settings filter.
            var result = new List<SkinAnalysisETakeViewModelBase>();
            foreach (var camera in cameras)
            {
                var analyses = camera.ToSkinTypeAnalysisETakeViewModelList(ageGroup);
                if (analyses != null) result.AddRange(analyses);
            }

            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                // Example: one VisioScope gives six candidates. If UsedFacialSkinTourMeasurements
                // names only the complexion and sebufix types, two remain, complexion then
                // sebufix.
                var temp = result.Where((r) => settings.UsedFacialSkinTourMeasurements.Contains(r.SkinAnalysisType)).ToList();
                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        #endregion

        #region Visioface:

        /// <summary>
        /// Each view model gets its own copy of the ROI list, so edits to one analysis's regions do
        /// not reach the others or the caller's collection. The rois sequence is enumerated four
        /// times, so a lazy query would run four times.
        /// </summary>
        public static List<VisiofaceSkinAnalysisETakeViewModelBase> ToVisiofaceSkinAnalysisETakeViewModelList(
            this IEnumerable<ROIPolygon> rois, AgeGroup ageGroup, VisiofaceAngle captureAngle)
        {
            // All four Visioface analyses are always created; only the settings filter can remove
            // them.
            var result = new List<VisiofaceSkinAnalysisETakeViewModelBase>
            {
                new VisiofacePoresAnalysisETakeViewModel(
                    new VFPoresAnalysisETake(), ageGroup, captureAngle, new List<ROIPolygon>(rois)),
                new VisiofaceSpotsAnalysisETakeViewModel(
                    new VFSpotsAnalysisETake(), ageGroup, captureAngle, new List<ROIPolygon>(rois)),
                new VisiofaceWrinklesAnalysisETakeViewModel(
                    new VFWrinklesAnalysisETake(), ageGroup, captureAngle, new List<ROIPolygon>(rois)),
                new VisiofaceComplexionAnalysisETakeViewModel(
                    new VFComplexionAnalysisETake(), ageGroup, captureAngle, new List<ROIPolygon>(rois))
            };

            // By this point a null rois has already thrown from the List copy constructor, so the
            // filter always sees four entries, in the order pores, spots, wrinkles, complexion.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                // Visioface analyses use their own settings list, UsedVisiofaceMeasurements.
                var temp = result.Where((r) => settings.UsedVisiofaceMeasurements.Contains(r.SkinAnalysisType)).ToList();
                // Example: if UsedVisiofaceMeasurements names only the pores and wrinkles types,
                // the result is those two, in creation order.
                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        #endregion

        #region MDS Device:

        /// <summary>
        /// The combined device gets probe-style skin-type analyses; the null argument fills the
        /// probe-wrapper slot so the overload taking the device is chosen.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModelList(
            this MDSDevice mdsDevice, AgeGroup ageGroup)
        {
            // Four probe-style analyses are built in a fixed order: moisture, sebum, elasticity,
            // pigmentation. Barrier, redness, pH and microcirculation are never built for this
            // device. No measure point is taken, so all four are always candidates.
            var result = new List<SkinAnalysisETakeViewModelBase>
            {
                new MoistureSkinTypeAnalysisETakeViewModel(
                    new MoistureAnalysisETake(), ageGroup, null, mdsDevice),
                new SebumSkinTypeAnalysisETakeViewModel(
                    new SebumAnalysisETake(), ageGroup, null, mdsDevice),
                new ElasticitySkinTypeAnalysisETakeViewModel(
                    new ElasticityAnalysisETake(), ageGroup, null, mdsDevice),
                new PigmentationSkinTypeAnalysisETakeViewModel(
                    new PigmentationAnalysisETake(), ageGroup, null, mdsDevice)
            };

            // Example: if the facial skin-tour list names only the sebum type, one item remains.
            // If it names none of the four types, the result is empty.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                var temp = result.Where((r) => settings.UsedFacialSkinTourMeasurements.Contains(r.SkinAnalysisType)).ToList();

                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Despite its name, this overload builds skin-type (imaging) view models and filters them
        /// with the facial skin-tour settings, unlike the measure-point overload below that shares
        /// the same name.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModelList(
            this MDSDevice mdsDevice, AgeGroup ageGroup)
        {
            // This builds the same six imaging analyses, in the same order, as a VisioScope's
            // skin-type list. A two-argument call, as in GetMelaninOnlyTakes, binds here, because
            // C# prefers the overload that needs no default-filled argument.
            var result = new List<SkinAnalysisETakeViewModelBase>
            {
                new PoresSkinTypeAnalysisETakeViewModel(
                    new PoresAnalysisETake(), ageGroup, null, mdsDevice),
                new SpotsSkinTypeAnalysisETakeViewModel(
                    new SpotsAnalysisETake(), ageGroup, null, mdsDevice),
                new CrowsFeetSkinTypeAnalysisETakeViewModel(
                    new CrowsFeetAnalysisETake(), ageGroup, null, mdsDevice),
                new ComplexionSkinTypeAnalysisETakeViewModel(
                    new ComplexionAnalysisETake(), ageGroup, null, mdsDevice),
                new DesquamationSkinTypeAnalysisETakeViewModel(
                    new DesquamationAnalysisETake(), ageGroup, null, mdsDevice),
                new SebufixSkinTypeAnalysisETakeViewModel(
                    new SebufixAnalysisETake(), ageGroup, null, mdsDevice)
            };

            // Example: with advanced settings active and only the complexion type listed for the
            // facial skin tour, a single complexion view model is returned.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                var temp = result.Where((r) => settings.UsedFacialSkinTourMeasurements.Contains(r.SkinAnalysisType)).ToList();

                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        #endregion

        #region TCP - Online Devices:

        /// <summary>
        /// Networked devices report probes by name; each name maps to analyses through the string
        /// overload below, and unknown names add nothing.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModelList(
          this MeasurementTcpClient measurementDevice, AgeGroup ageGroup)
        {
            // Each connected probe's name is looked up through the string overload, in the order
            // ConnectedProbes reports them. A null ConnectedProbes would throw from Select.
            var result = new List<SkinAnalysisETakeViewModelBase>();
            // A device with two probes of the same name adds duplicate analyses; nothing here
            // removes them.
            foreach (var probeName in measurementDevice.ConnectedProbes.Select(probe => probe.Name))
                result.AddRange(probeName.ToSkinTypeAnalysisETakeViewModel(measurementDevice, ageGroup));

            // Example: probes reported as TM_300 and MX_18 give barrier, pigmentation and redness
            // before this filter.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                var temp = result.Where((r) => settings.UsedFacialSkinTourMeasurements.Contains(r.SkinAnalysisType)).ToList();
                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        /// <summary>
        /// The number of nulls before measurementDevice differs per view model (one or two),
        /// matching the positional parameters each constructor expects. Adding or removing a null
        /// would shift the device into the wrong parameter.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinTypeAnalysisETakeViewModel(
           this string probeName, MeasurementTcpClient measurementDevice, AgeGroup ageGroup)
        {
            // One MX_18 name gives both pigmentation and redness. CUTOMETER_DUO_PROBE_ID is the
            // only elasticity key, whereas the wrapper path matches any CutoProbeWrapperBase.
            var result = new List<SkinAnalysisETakeViewModelBase>();
            // A null probe name gives an empty list rather than throwing; the switch cases must be
            // compile-time constants.
            if (probeName != null)
            {
                // A string switch compares with ordinal, case-sensitive equality. A reported name
                // that differs in case or has surrounding whitespace matches nothing and adds no
                // analysis.
                switch (probeName)
                {
                    case ApplicationConstants.CM_825_PROBE_ID:
                        result.Add(new MoistureSkinTypeAnalysisETakeViewModel(
                            new MoistureAnalysisETake(), ageGroup,
                            null, null, measurementDevice));
                        break;
                    case ApplicationConstants.TM_300_PROBE_ID:
                        result.Add(new BarrierSkinTypeAnalysisETakeViewModel(
                            new BarrierAnalysisETake(), ageGroup,
                            null, measurementDevice));
                        break;
                    case ApplicationConstants.SM_815_PROBE_ID:
                        result.Add(new SebumSkinTypeAnalysisETakeViewModel(
                            new SebumAnalysisETake(), ageGroup,
                            null, null, measurementDevice));
                        break;
                    case ApplicationConstants.CUTOMETER_DUO_PROBE_ID:
                        result.Add(new ElasticitySkinTypeAnalysisETakeViewModel(
                            new ElasticityAnalysisETake(), ageGroup,
                            null, null, measurementDevice));
                        break;
                    case ApplicationConstants.MX_18_PROBE_ID:
                        result.Add(new PigmentationSkinTypeAnalysisETakeViewModel(
                            new PigmentationAnalysisETake(), ageGroup,
                            null, null, measurementDevice));
                        result.Add(new RednessSkinTypeAnalysisETakeViewModel(
                            new RednessAnalysisETake(), ageGroup,
                            null, measurementDevice));
                        break;
                    case ApplicationConstants.ST_500_PROBE_ID:
                        result.Add(new MicrocirculationSkinTypeAnalysisETakeViewModel(
                            new MicrocirculationAnalysisETake(), ageGroup,
                            null, measurementDevice));
                        break;
                    case ApplicationConstants.PH_905_PROBE_ID:
                        result.Add(new PhValueSkinTypeAnalysisETakeViewModel(
                            new PhValueAnalysisETake(), ageGroup,
                            null, measurementDevice));
                        break;
                }
            }

            // The list is empty for null or unknown names, so the device-level loop can AddRange
            // without checks.
            return result;
        }

        /// <summary>
        /// This is the same as the skin-type networked list, except that measurePoint is forwarded
        /// to each probe lookup and the face/body settings list is used for filtering.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModelList(
          this MeasurementTcpClient measurementDevice, AgeGroup ageGroup, PhysicalMeasurePoint? measurePoint = null)
        {
            var result = new List<SkinAnalysisETakeViewModelBase>();
            foreach (var probeName in measurementDevice.ConnectedProbes.Select(probe => probe.Name))
                result.AddRange(probeName.ToSkinAnalysisETakeViewModel(measurementDevice, ageGroup, measurePoint));

            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                var temp = result.Where((r) => settings.UsedFaceBodyMeasurementMeasurements.Contains(r.SkinAnalysisType)).ToList();
                // Example: probes CM_825 and PH_905 at a point in the moisture array give only the
                // pH analysis. That analysis survives only if its type is in the face/body list.
                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        /// <summary>
        /// This mirrors the wrapper-based free-analysis switch, including the measure-point checks
        /// and the two analyses for MX18, keyed by probe ID instead of wrapper type.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModel(
           this string probeName, MeasurementTcpClient measurementDevice, AgeGroup ageGroup, PhysicalMeasurePoint? measurePoint = null)
        {
            var result = new List<SkinAnalysisETakeViewModelBase>();
            if (probeName != null)
            {
                // A null probeName never reaches this switch; the enclosing check returns the
                // empty list first.
                switch (probeName)
                {
                    case ApplicationConstants.CM_825_PROBE_ID:
                        if (ApplicationConstants.MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                            .IsCompatibleWithMeasurePoint(measurePoint))
                            result.Add(new MoistureFreeAnalysisETakeViewModel(
                                new MoistureAnalysisETake(), ageGroup, null, null,
                                measurementDevice));
                        break;
                    case ApplicationConstants.TM_300_PROBE_ID:
                        if (ApplicationConstants.BARRIER_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                            .IsCompatibleWithMeasurePoint(measurePoint))
                            result.Add(new BarrierFreeAnalysisETakeViewModel(
                                new BarrierAnalysisETake(), ageGroup, null,
                                measurementDevice));
                        break;
                    case ApplicationConstants.SM_815_PROBE_ID:
                        if (ApplicationConstants.SEBUM_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                            .IsCompatibleWithMeasurePoint(measurePoint))
                            result.Add(new SebumFreeAnalysisETakeViewModel(
                                new SebumAnalysisETake(), ageGroup, null, null,
                                measurementDevice));
                        break;
                    case ApplicationConstants.CUTOMETER_DUO_PROBE_ID:
                        if (ApplicationConstants.ELASTICITY_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                            .IsCompatibleWithMeasurePoint(measurePoint))
                            result.Add(new ElasticityFreeAnalysisETakeViewModel(
                                new ElasticityAnalysisETake(), ageGroup, null, null,
                                measurementDevice));
                        break;
                    case ApplicationConstants.MX_18_PROBE_ID:
                        if (ApplicationConstants
                            .PIGMENTATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                            .IsCompatibleWithMeasurePoint(measurePoint))
                            result.Add(new PigmentationFreeAnalysisETakeViewModel(
                                new PigmentationAnalysisETake(), ageGroup, null, null,
                                measurementDevice));
                        if (ApplicationConstants
                            .REDNESS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                            .IsCompatibleWithMeasurePoint(measurePoint))
                            result.Add(new RednessFreeAnalysisETakeViewModel(
                                new RednessAnalysisETake(), ageGroup, null,
                                measurementDevice));
                        break;
                    case ApplicationConstants.ST_500_PROBE_ID:
                        if (ApplicationConstants
                            .TEMPERATURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                            .IsCompatibleWithMeasurePoint(measurePoint))
                            result.Add(new TemperatureFreeAnalysisETakeViewModel(
                                new TemperatureAnalysisETake(), ageGroup, null,
                                measurementDevice));
                        break;
                    // As with the wrapper path, pH is offered regardless of measure point.
                    case ApplicationConstants.PH_905_PROBE_ID:
                        result.Add(new PhValueFreeAnalysisETakeViewModel(
                            new PhValueAnalysisETake(), ageGroup, null,
                            measurementDevice));
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Probe-style analyses for the combined device, checked per measure point and then
        /// filtered by the face/body settings.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModel(
           this MDSDevice mdsDevice, AgeGroup ageGroup, PhysicalMeasurePoint? measurePoint = null)
        {
            // Unlike the skin-type device list, each analysis here goes through its own
            // measure-point check. Example: a point listed in both the moisture and sebum arrays
            // leaves elasticity and pigmentation, in that order.
            var result = new List<SkinAnalysisETakeViewModelBase>();
            if (ApplicationConstants.MOISTURE_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(new MoistureFreeAnalysisETakeViewModel(
                    new MoistureAnalysisETake(), ageGroup, null, mdsDevice));
            if (ApplicationConstants.SEBUM_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(new SebumFreeAnalysisETakeViewModel(
                    new SebumAnalysisETake(), ageGroup, null, mdsDevice));
            if (ApplicationConstants.ELASTICITY_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(new ElasticityFreeAnalysisETakeViewModel(
                    new ElasticityAnalysisETake(), ageGroup, null, mdsDevice));
            if (ApplicationConstants.PIGMENTATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(new PigmentationFreeAnalysisETakeViewModel(
                    new PigmentationAnalysisETake(), ageGroup, null, mdsDevice));

            // The face/body list is used here, matching the probe-wrapper free-analysis path
            // rather than the facial skin-tour one.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                var temp = result.Where((r) => settings.UsedFaceBodyMeasurementMeasurements.Contains(r.SkinAnalysisType)).ToList();

                if (temp.Any()) result = temp;
                else result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Imaging analyses for the combined device. Free image skips the measure-point check and
        /// is always added before settings filtering.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> ToSkinAnalysisETakeViewModelList(
          this MDSDevice mdsDevice, AgeGroup ageGroup, PhysicalMeasurePoint? measurePoint = null)
        {
            // Candidates are checked in the same order as the VisioScope free-analysis branch:
            // wrinkles, pores, spots, desquamation, sebufix, then the unconditional free image.
            var result = new List<SkinAnalysisETakeViewModelBase>();

            if (ApplicationConstants.WRINKLES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(
                    new WrinklesFreeAnalysisETakeViewModel(
                        new WrinklesAnalysisETake(), ageGroup, null, mdsDevice));

            if (ApplicationConstants.PORES_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(
                    new PoresFreeAnalysisETakeViewModel(
                        new PoresAnalysisETake(), ageGroup, null, mdsDevice));

            if (ApplicationConstants.SPOTS_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(
                    new SpotsFreeAnalysisETakeViewModel(
                        new SpotsAnalysisETake(), ageGroup, null, mdsDevice));

            if (ApplicationConstants.DESQUAMATION_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                    .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(
                    new DesquamationFreeAnalysisETakeViewModel(
                        new DesquamationAnalysisETake(), ageGroup, null, mdsDevice));

            if (ApplicationConstants.SEBUFIX_ANALYSIS_INCOMPATIBLE_MEASUREPOINTS
                    .IsCompatibleWithMeasurePoint(measurePoint))
                result.Add(
                    new SebufixFreeAnalysisETakeViewModel(
                        new SebufixAnalysisETake(), ageGroup, null, mdsDevice));

            result.Add(new FreeImageFreeAnalysisETakeViewModel(new FreeImageAnalysisETake(), ageGroup, null, mdsDevice));

            // Example: at a point found in all five arrays, only free image is left. If the
            // face/body list does not name its type, the result is empty.
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var settings = SettingsHelper.LoadApplicationSetting<AnalysisSettings>();
                var temp = result.Where((r) => settings.UsedFaceBodyMeasurementMeasurements.Contains(r.SkinAnalysisType)).ToList();

                if (temp.Any()) result = temp;
                else result.Clear();
            }

            return result;
        }

        /// <summary>
        /// Returns false only when a measure point is given and appears in the array of
        /// incompatible points; a null measure point counts as compatible with everything. The
        /// array is read as a block list, so adding a point to an *_INCOMPATIBLE_MEASUREPOINTS
        /// constant hides that analysis there.
        /// </summary>
        private static bool IsCompatibleWithMeasurePoint(this PhysicalMeasurePoint[] incompatibleArray, PhysicalMeasurePoint? measurePoint)
        {
            // Equals compares against measurePoint.Value, so the nullable is unwrapped only after
            // the null check; with an empty incompatible array every point passes.
            if (measurePoint != null && incompatibleArray.Any(m => m.Equals(measurePoint.Value))) return false;
            // A null incompatibleArray throws only when a measure point is given, since && skips
            // the Any call when measurePoint is null.
            return true;
        }

        #endregion

        #region Facial Skin Tour:

        /// <summary>
        /// The Facial Skin Tour helpers are thin aliases. Each returns exactly what its skin-type
        /// builder returns, settings filter included.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> GetSkinTakes(this MeasurementTcpClient measurementDevice, AgeGroup ageGroup)
            => measurementDevice.ToSkinTypeAnalysisETakeViewModelList(ageGroup);

        /// <summary>
        /// This resolves to the four probe-style analyses for the combined device. The imaging ones
        /// come from the two-argument ToSkinAnalysisETakeViewModelList instead.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> GetSkinTakes(this MDSDevice mdsDevice, AgeGroup ageGroup)
            => mdsDevice.ToSkinTypeAnalysisETakeViewModelList(ageGroup);

        /// <summary>
        /// The result keeps wrapper order and goes through the facial skin-tour filter when
        /// advanced settings are active.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> GetSkinTakes(this IEnumerable<IProbeWrapper> probeWrappers, AgeGroup ageGroup)
            => probeWrappers.ToSkinTypeAnalysisETakeViewModelList(ageGroup);

        /// <summary>
        /// Building a one-element array routes the camera through the collection overload, so the
        /// settings filter applies here as well.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> GetGenericCameraProbeTakes(this GenericCamera camera, AgeGroup ageGroup)
            => new[] { camera }.ToSkinTypeAnalysisETakeViewModelList(ageGroup);

        /// <summary>
        /// Without a hand camera the device's own image gives only the complexion (melanin) take,
        /// the alternative to the pigmentation probe.
        /// </summary>
        public static List<SkinAnalysisETakeViewModelBase> GetMelaninOnlyTakes(this MDSDevice mdsDevice, AgeGroup ageGroup)
            => mdsDevice.ToSkinAnalysisETakeViewModelList(ageGroup).Where(t => t.SkinAnalysisType == SkinAnalysisType.Complexion).ToList();

        #endregion

        #endregion
    }
}
