using MvvmCross;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.Standard.Managers;

namespace CALLAREL.Standard.Helpers {
    /// <summary>
    /// Chooses the reference bands used to rate a skin measurement. Stored configuration is tried
    /// first. Built-in static or legacy default bands are used when no configuration matches.
    /// </summary>
    public static class InterpretationsHelper {
        /// <summary>
        /// The stored row for the measured point is taken, else the Forehead row of the same
        /// category, parameter and age group, else the static bands of the parameter, else its
        /// default bands.
        /// </summary>
        public static MeasurementInterpretationRange GetInterpretation(
            InterpretationCategory category,
            SkinTypeInterpretation parameter,
            AgeGroup ageGroup,
            PhysicalMeasurePoint measurePoint) {
            var interpretationsManager = Mvx.IoCProvider.Resolve<InterpretationsManager>();
            var interpretations        = interpretationsManager.GetCurrentInterpretations() ?? [];

            // The first matching row wins, so the configuration's order decides between
            // duplicates. Rows stored only for Forehead apply to every measure point.
            var matches = interpretations.Where(c => c.Category == category && c.Parameter == parameter && c.AgeGroup == ageGroup).ToList();
            var configuration = matches.FirstOrDefault(c => c.PhysicalMeasurePoint == measurePoint)
                                ?? matches.FirstOrDefault(c => c.PhysicalMeasurePoint == PhysicalMeasurePoint.Forehead);

            if (configuration is null) {
                var staticInterpretation = parameter switch {
                    SkinTypeInterpretation.Pigmentation => GetStaticPigmentationInterpretation(measurePoint),
                    SkinTypeInterpretation.SebumCombined => GetStaticSebumCombinedInterpretation(measurePoint),
                    SkinTypeInterpretation.Temperature => GetStaticTemperatureInterpretation(measurePoint),
                    SkinTypeInterpretation.PoresCombined => GetStaticPoresCombinedInterpretation(measurePoint),
                    SkinTypeInterpretation.ScalinessEvenness => GetStaticScalinessEvennessInterpretation(measurePoint),
                    SkinTypeInterpretation.FreeImageCapture => GetStaticFreeImageCaptureInterpretation(measurePoint),
                    _ => null,
                };
                if (staticInterpretation is not null) {
                    return staticInterpretation;
                }
            }

            // The bands of a stored row are used as they are, not copied or checked.
            var ranges = configuration?.Ranges ?? GetDefaultInterpretationRanges(category, parameter, ageGroup, measurePoint);
            var (ideal, idealPosition) = GetIdealInterpretation(parameter);
            return new MeasurementInterpretationRange(ranges, parameter, measurePoint, ideal, idealPosition, GetUnit(parameter));
        }

        /// <summary>
        /// Visioface analyses have their own category; otherwise probe readings fall under Probe
        /// and image analyses under Camera.
        /// </summary>
        public static InterpretationCategory CategoryByTypeAndInterpretation(AnalysisType analysisType, SkinTypeInterpretation interpretation) {
            if (analysisType == AnalysisType.Visioface) {
                return InterpretationCategory.Visioface;
            }
            return IsProbeParameter(interpretation) ? InterpretationCategory.Probe : InterpretationCategory.Camera;
        }

        /// <summary>
        /// Skin temperature in degrees Celsius has no rating of its own: one band from 29 to 36,
        /// not strict.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticTemperatureInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange> ranges = [.. CreateRanges(29, 0.1, (36, SkinTypeInterpretationRange.Undefined))];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.Temperature, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.Undefined, IdealInterpretationPosition.Mid, ValueUnit.Degrees, false, false);
        }

        /// <summary>
        /// Three equal bands of width 33 over 0 to 99, for example 40 falls in Medium.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticScalinessEvennessInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange> ranges = [.. GetDefaultInterpretationRanges(InterpretationCategory.Camera, SkinTypeInterpretation.ScalinessEvenness, default, physicalMeasurePoint)];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.ScalinessEvenness, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.ScalinessEvennessEven, IdealInterpretationPosition.Low);
        }

        /// <summary>
        /// A single zero-width band, so a free image capture carries a range object without any
        /// rating scale.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticFreeImageCaptureInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange> ranges = [.. CreateRanges(0, 1, (0, SkinTypeInterpretationRange.Undefined))];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.FreeImageCapture, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.Undefined, IdealInterpretationPosition.Low, ValueUnit.None);
        }

        /// <summary>
        /// Six consecutive bands of width 2 over 0 to 12, one per combination of fine and coarse
        /// pores; the value is a code, so it is hidden.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticPoresCombinedInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange> ranges = [.. CreateRanges(0, 1,
                (2, SkinTypeInterpretationRange.PoresCombinedFew),
                (4, SkinTypeInterpretationRange.PoresCombinedMediumMany),
                (6, SkinTypeInterpretationRange.PoresCombinedManyFine),
                (8, SkinTypeInterpretationRange.PoresCombinedFewMedium),
                (10, SkinTypeInterpretationRange.PoresCombinedMany),
                (12, SkinTypeInterpretationRange.PoresCombinedMedium))];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.PoresCombined, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.PoresCombinedFew, IdealInterpretationPosition.Low, ValueUnit.None, true);
        }

        /// <summary>
        /// Three bands of width 4 over 0 to 12, one per skin type from the sebum of the T and U
        /// zones; the value is a code, so it is hidden.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticSebumCombinedInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange> ranges = [.. CreateRanges(0, 1,
                (4, SkinTypeInterpretationRange.SebumCombinedBalancedLowOil),
                (8, SkinTypeInterpretationRange.SebumCombinedCombinationSkin),
                (12, SkinTypeInterpretationRange.SebumCombinedBalancedOily))];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.SebumCombined, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.SebumCombinedCombinationSkin, IdealInterpretationPosition.Mid, ValueUnit.None, true);
        }

        /// <summary>
        /// Two bands split at 50 over 0 to 99. The value shows the skin's own protection, so there
        /// is no ideal and the range is not strict.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticPigmentationInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange> ranges = [.. CreateRanges(0, 1,
                (50, SkinTypeInterpretationRange.PigmentationFair),
                (99, SkinTypeInterpretationRange.PigmentationDark))];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.Pigmentation, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.PigmentationFair, IdealInterpretationPosition.Low, null, false, false);
        }

        #region Default values

        /// <summary>
        /// Built-in bands of a parameter. Probe parameters exist only under Probe, image parameters
        /// under Camera and Visioface; any other pair ends in the ArgumentException below. Moisture
        /// and elasticity depend on the age group; no bands depend on the measure point.
        /// </summary>
        public static List<InterpretationValueRange<SkinTypeInterpretationRange>> GetDefaultInterpretationRanges(InterpretationCategory category, SkinTypeInterpretation parameter, AgeGroup ageGroup, PhysicalMeasurePoint measurePoint) {
            var items = (category == InterpretationCategory.Probe) != IsProbeParameter(parameter) ? null : parameter switch {
                SkinTypeInterpretation.Moisture => GetDefaultMoistureInterpretationRanges(ageGroup),
                SkinTypeInterpretation.Barrier => CreateRanges(0, 1,
                    (15, SkinTypeInterpretationRange.BarrierPreventiveProtection),
                    (60, SkinTypeInterpretationRange.BarrierProtectionRecommended)),
                SkinTypeInterpretation.PigmentationSkinTone => CreateThirds(
                    SkinTypeInterpretationRange.PigmentationSkinToneEven, SkinTypeInterpretationRange.PigmentationSkinToneMedium, SkinTypeInterpretationRange.PigmentationSkinToneUneven),
                SkinTypeInterpretation.Redness => CreateThirds(
                    SkinTypeInterpretationRange.RednessBarely, SkinTypeInterpretationRange.RednessSlightyIncreased, SkinTypeInterpretationRange.RednessIncreased),
                SkinTypeInterpretation.Sebum => CreateRanges(0, 1,
                    (100, SkinTypeInterpretationRange.SebumLowOil),
                    (220, SkinTypeInterpretationRange.SebumBalanced),
                    (350, SkinTypeInterpretationRange.SebumOily)),
                SkinTypeInterpretation.SebufixSebum => CreateThirds(
                    SkinTypeInterpretationRange.SebumLowOil, SkinTypeInterpretationRange.SebumBalanced, SkinTypeInterpretationRange.SebumOily),
                SkinTypeInterpretation.Elasticity => GetDefaultElasticityInterpretationRanges(ageGroup),
                SkinTypeInterpretation.Microcirculation => CreateRanges(0, 0.1,
                    (1, SkinTypeInterpretationRange.MicrocirculationReduced),
                    (2, SkinTypeInterpretationRange.MicrocirculationSlightlyReduced),
                    (5, SkinTypeInterpretationRange.MicrocirculationNormal)),
                SkinTypeInterpretation.PhValue => CreateRanges(3, 0.1,
                    (5, SkinTypeInterpretationRange.PhValueAcidicRange),
                    (6, SkinTypeInterpretationRange.PhValueNormal),
                    (9, SkinTypeInterpretationRange.PhValueIncreased)),
                SkinTypeInterpretation.PoresFine => CreateThirds(
                    SkinTypeInterpretationRange.PoresFineFew, SkinTypeInterpretationRange.PoresFineMedium, SkinTypeInterpretationRange.PoresFineMany),
                SkinTypeInterpretation.PoresCoarse => CreateThirds(
                    SkinTypeInterpretationRange.PoresCoarseFew, SkinTypeInterpretationRange.PoresCoarseMedium, SkinTypeInterpretationRange.PoresCoarseMany),
                SkinTypeInterpretation.Complexion => CreateThirds(
                    SkinTypeInterpretationRange.ComplexionEven, SkinTypeInterpretationRange.ComplexionMedium, SkinTypeInterpretationRange.ComplexionUneven),
                SkinTypeInterpretation.SpotsDistinct or SkinTypeInterpretation.SpotStructures => CreateThirds(
                    SkinTypeInterpretationRange.SpotsFew, SkinTypeInterpretationRange.SpotsMedium, SkinTypeInterpretationRange.SpotsPronounced),
                SkinTypeInterpretation.Wrinkles or SkinTypeInterpretation.CrowsFeet => CreateThirds(
                    SkinTypeInterpretationRange.WrinklesFew, SkinTypeInterpretationRange.WrinklesMedium, SkinTypeInterpretationRange.WrinklesMany),
                SkinTypeInterpretation.ScalinessAmount => CreateThirds(
                    SkinTypeInterpretationRange.ScalinessAmountLow, SkinTypeInterpretationRange.ScalinessAmountMedium, SkinTypeInterpretationRange.ScalinessAmountHigh),
                SkinTypeInterpretation.ScalinessEvenness => CreateThirds(
                    SkinTypeInterpretationRange.ScalinessEvennessEven, SkinTypeInterpretationRange.ScalinessEvennessMedium, SkinTypeInterpretationRange.ScalinessEvennessUneven),
                SkinTypeInterpretation.Porphyrin => CreateThirds(
                    SkinTypeInterpretationRange.PorphyrinFew, SkinTypeInterpretationRange.PorphyrinMedium, SkinTypeInterpretationRange.PorphyrinMany),
                _ => null
            };

            // The message lists all four inputs, so an unsupported pair can be found from the log
            // alone.
            return items ?? throw new ArgumentException($"Cannot get default interpretation ranges for {category}, {parameter}, {ageGroup}, {measurePoint}");
        }

        /// <summary>
        /// Moisture in corneometer units (0 to 120). Both limits fall as the age group rises, so
        /// 38 is dry for a customer in their twenties but only slightly dry past sixty.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultMoistureInterpretationRanges(AgeGroup ageGroup) {
            var (dryUpper, slightlyDryUpper) = ageGroup switch {
                AgeGroup.AgeGroupUnder20 or AgeGroup.AgeGroup20to29 => (40, 55),
                AgeGroup.AgeGroup30to39 => (38, 53),
                AgeGroup.AgeGroup40to49 => (36, 50),
                AgeGroup.AgeGroup50to59 => (34, 48),
                _ => (32, 45),
            };
            return CreateRanges(0, 1,
                (dryUpper, SkinTypeInterpretationRange.MoistureDry),
                (slightlyDryUpper, SkinTypeInterpretationRange.MoistureSlightlyDry),
                (120, SkinTypeInterpretationRange.MoisturePreventLoss));
        }

        /// <summary>
        /// Elasticity as the ratio of recovery to extension (0 to 1), which falls with age.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultElasticityInterpretationRanges(AgeGroup ageGroup) {
            var (reducedUpper, slightlyReducedUpper) = ageGroup switch {
                AgeGroup.AgeGroupUnder20 or AgeGroup.AgeGroup20to29 or AgeGroup.AgeGroup30to39 => (0.7, 0.8),
                AgeGroup.AgeGroup40to49 or AgeGroup.AgeGroup50to59 => (0.6, 0.7),
                _ => (0.5, 0.6),
            };
            return CreateRanges(0, 0.01,
                (reducedUpper, SkinTypeInterpretationRange.ElasticityReduced),
                (slightlyReducedUpper, SkinTypeInterpretationRange.ElasticitySlightlyReduced),
                (1, SkinTypeInterpretationRange.ElasticityPreventLoss));
        }

        /// <summary>
        /// Three bands of width 33 over the 0 to 99 score of an analysis.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            CreateThirds(SkinTypeInterpretationRange low, SkinTypeInterpretationRange medium, SkinTypeInterpretationRange high) {
            return CreateRanges(0, 1, (33, low), (66, medium), (99, high));
        }

        /// <summary>
        /// Builds adjacent bands from the minimum, each ending where the next starts.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            CreateRanges(double minimum, double valueInterval, params (double Maximum, SkinTypeInterpretationRange Range)[] bands) {
            var ranges = new List<InterpretationValueRange<SkinTypeInterpretationRange>>();
            foreach (var band in bands) {
                ranges.Add(new InterpretationValueRange<SkinTypeInterpretationRange>(minimum, band.Maximum, band.Range, valueInterval));
                minimum = band.Maximum;
            }
            return ranges;
        }

        /// <summary>
        /// The readings of the probes; every other parameter comes from an image analysis.
        /// </summary>
        private static bool IsProbeParameter(SkinTypeInterpretation parameter) {
            return parameter is SkinTypeInterpretation.Moisture or SkinTypeInterpretation.Barrier or SkinTypeInterpretation.Pigmentation
                or SkinTypeInterpretation.PigmentationSkinTone or SkinTypeInterpretation.Redness or SkinTypeInterpretation.Sebum
                or SkinTypeInterpretation.SebumCombined or SkinTypeInterpretation.Elasticity or SkinTypeInterpretation.Temperature
                or SkinTypeInterpretation.Microcirculation or SkinTypeInterpretation.PhValue;
        }

        /// <summary>
        /// The band a healthy skin should fall in and where in that band the ideal lies.
        /// </summary>
        private static (SkinTypeInterpretationRange, IdealInterpretationPosition) GetIdealInterpretation(SkinTypeInterpretation parameter) {
            return parameter switch {
                SkinTypeInterpretation.Moisture => (SkinTypeInterpretationRange.MoisturePreventLoss, IdealInterpretationPosition.High),
                SkinTypeInterpretation.Barrier => (SkinTypeInterpretationRange.BarrierPreventiveProtection, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.PigmentationSkinTone => (SkinTypeInterpretationRange.PigmentationSkinToneEven, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.Redness => (SkinTypeInterpretationRange.RednessBarely, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.Sebum or SkinTypeInterpretation.SebufixSebum => (SkinTypeInterpretationRange.SebumBalanced, IdealInterpretationPosition.Mid),
                SkinTypeInterpretation.Elasticity => (SkinTypeInterpretationRange.ElasticityPreventLoss, IdealInterpretationPosition.High),
                SkinTypeInterpretation.Microcirculation => (SkinTypeInterpretationRange.MicrocirculationNormal, IdealInterpretationPosition.Mid),
                SkinTypeInterpretation.PhValue => (SkinTypeInterpretationRange.PhValueAcidicRange, IdealInterpretationPosition.High),
                SkinTypeInterpretation.PoresFine => (SkinTypeInterpretationRange.PoresFineFew, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.PoresCoarse => (SkinTypeInterpretationRange.PoresCoarseFew, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.Complexion => (SkinTypeInterpretationRange.ComplexionEven, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.SpotsDistinct or SkinTypeInterpretation.SpotStructures => (SkinTypeInterpretationRange.SpotsFew, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.Wrinkles or SkinTypeInterpretation.CrowsFeet => (SkinTypeInterpretationRange.WrinklesFew, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.ScalinessAmount => (SkinTypeInterpretationRange.ScalinessAmountLow, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.ScalinessEvenness => (SkinTypeInterpretationRange.ScalinessEvennessEven, IdealInterpretationPosition.Low),
                SkinTypeInterpretation.Porphyrin => (SkinTypeInterpretationRange.PorphyrinFew, IdealInterpretationPosition.Low),
                _ => (SkinTypeInterpretationRange.Undefined, IdealInterpretationPosition.Mid),
            };
        }

        /// <summary>
        /// Temperatures are in degrees; every other value is a score or a device unit.
        /// </summary>
        private static ValueUnit GetUnit(SkinTypeInterpretation parameter) {
            return parameter is SkinTypeInterpretation.Temperature or SkinTypeInterpretation.Microcirculation ? ValueUnit.Degrees : ValueUnit.None;
        }

        #endregion
    }
}
