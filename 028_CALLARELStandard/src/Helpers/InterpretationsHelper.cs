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
        /// <param name="measurePoint">Not used for all interpretations</param>
        public static MeasurementInterpretationRange GetInterpretation(
            InterpretationCategory category,
            SkinTypeInterpretation parameter,
            AgeGroup ageGroup,
            PhysicalMeasurePoint measurePoint) {
            var interpretationsManager = Mvx.IoCProvider.Resolve<InterpretationsManager>();
            // Only the lookup uses the normalised zone. The original point is kept so the returned
            // range still names the zone that was actually measured.
            var lookupMeasurePoint     = measurePoint;
            var interpretations        = interpretationsManager.GetCurrentInterpretations();

            // Right-side hydration shares the stored rows of plain Hydration, so the configuration
            // needs no separate HydrationRight entries. From here on the switches below see
            // Hydration, and the result carries the stored row's Parameter.
            if (parameter == SkinTypeInterpretation.HydrationRight) {
                parameter = SkinTypeInterpretation.Hydration;
            }

            // Only these four parameters have ranges stored per face zone. Every other parameter
            // is looked up under ForeHead, whatever point was measured. A configuration needs
            // ForeHead rows for those parameters, or the lookup falls through to the static
            // defaults.
            if (parameter is not (SkinTypeInterpretation.Wrinkles or SkinTypeInterpretation.Sebum or SkinTypeInterpretation.Shine or SkinTypeInterpretation.TrueHydration)) {
                lookupMeasurePoint = PhysicalMeasurePoint.ForeHead;
            }
            // This runs after the ForeHead step, so it only affects the four zone-specific
            // parameters. Left and right front-cheek readings share the single CheekFront rows.
            if (lookupMeasurePoint is PhysicalMeasurePoint.CheekFrontLeft or PhysicalMeasurePoint.CheekFrontRight) {
                lookupMeasurePoint = PhysicalMeasurePoint.CheekFront;
            }

            // The first matching row wins. Duplicate rows for the same key are ignored, so the
            // configuration's order decides which one applies.
            var configuration = interpretations.Where(c => c.Category.Equals(category)
                                                           && c.Parameter.Equals(parameter)
                                                           && c.AgeGroup.Equals(ageGroup)
                                                           && c.PhysicalMeasurePoint.Equals(lookupMeasurePoint)).FirstOrDefault();
            // With no matching row, only six parameters have built-in bands. These ignore category
            // and age group. Any other parameter reaches the throw below.
            if (configuration is null) {
                // Special static interpretations

                return parameter switch {
                    SkinTypeInterpretation.Pigmentation => GetStaticPigmentationInterpretation(measurePoint),
                    SkinTypeInterpretation.SebumCombined => GetStaticSebumCombinedInterpretation(measurePoint),
                    SkinTypeInterpretation.Temperature => GetStaticTemperatureInterpretation(measurePoint),
                    SkinTypeInterpretation.PoresCombined => GetStaticPoresCombinedInterpretation(measurePoint),
                    SkinTypeInterpretation.Scaliness => GetStaticScalinessEvennessInterpretation(measurePoint),
                    SkinTypeInterpretation.FreeImageCapture => GetStaticFreeImageCaptureInterpretation(measurePoint),
                    _ => null,
                } ?? throw new Exception($"Cannot get interpretation for {category}, {parameter}, {ageGroup}, {measurePoint}");
            }


            // Picks the range value handed to the result for each category and parameter. It is
            // chosen per category, so the same parameter can get different values, as Sebum under
            // Standard and Shine under Other do. A found row whose pair is not listed here still
            // fails at the check below.
            SkinTypeInterpretationRange? range = category switch {
                InterpretationCategory.Standard => parameter switch {
                    SkinTypeInterpretation.Wrinkles => SkinTypeInterpretationRange.High,
                    SkinTypeInterpretation.Redness => SkinTypeInterpretationRange.RednessLow,
                    SkinTypeInterpretation.Pores => SkinTypeInterpretationRange.PoresFine,
                    SkinTypeInterpretation.EyeSagging => SkinTypeInterpretationRange.EyeSaggingHigh,
                    SkinTypeInterpretation.Sebum => SkinTypeInterpretationRange.SebumCombinedYoungSkin,
                    SkinTypeInterpretation.SkinAge => SkinTypeInterpretationRange.Old,
                    SkinTypeInterpretation.TemperatureDelta => SkinTypeInterpretationRange.SlightlyElevated,
                    SkinTypeInterpretation.TrueHydration => SkinTypeInterpretationRange.MediumTrueHydration,
                    _ => null,
                },
                InterpretationCategory.Other => parameter switch {
                    SkinTypeInterpretation.EyeHeight => SkinTypeInterpretationRange.HighEyeHeight,
                    SkinTypeInterpretation.LipAge => SkinTypeInterpretationRange.LipAgeYoung,
                    SkinTypeInterpretation.Elasticity => SkinTypeInterpretationRange.ElasticityWeak,
                    SkinTypeInterpretation.SkinHealthFaceExercise => SkinTypeInterpretationRange.SkinHealthImprovable,
                    SkinTypeInterpretation.SkinHealth => SkinTypeInterpretationRange.SkinHealthImprovable,
                    SkinTypeInterpretation.Hydration => SkinTypeInterpretationRange.HydrationLow,
                    SkinTypeInterpretation.Illumination => SkinTypeInterpretationRange.PoorlyIlluminatedSkin,
                    SkinTypeInterpretation.Shine => SkinTypeInterpretationRange.SebumCombinedYoungSkin,
                    SkinTypeInterpretation.Evenness => SkinTypeInterpretationRange.UnevenSpotty,
                    _ => null,
                },
                InterpretationCategory.Ride => parameter switch {
                    SkinTypeInterpretation.EyeHeight => SkinTypeInterpretationRange.HighEyeHeight,
                    SkinTypeInterpretation.LipAge => SkinTypeInterpretationRange.LipAgeYoung,
                    SkinTypeInterpretation.Elasticity => SkinTypeInterpretationRange.ElasticityWeak,
                    SkinTypeInterpretation.SkinHealthFaceExercise => SkinTypeInterpretationRange.SkinHealthImprovable,
                    SkinTypeInterpretation.Hydration => SkinTypeInterpretationRange.HydrationLow,
                    _ => null,
                },
                _ => null,
            };
            // Reached, for example, by a stored Ride row for SkinHealth or Shine, or by a stored
            // row for a parameter such as Pigmentation, which has no arm in any category.
            if (range is null) {
                throw new Exception("Cannot create Range from configuration. Value is null!");
            }

            // Parameters not listed get DependsOnCategory when the result is built. Changing an
            // entry here changes the ideal direction for every category at once.
            IdealInterpretationPosition? idealInterpretationPosition = parameter switch {
                SkinTypeInterpretation.Wrinkles => IdealInterpretationPosition.Up,
                SkinTypeInterpretation.Redness => IdealInterpretationPosition.Up,
                SkinTypeInterpretation.Sebum => IdealInterpretationPosition.Down,
                SkinTypeInterpretation.TemperatureDelta => IdealInterpretationPosition.Down,
                SkinTypeInterpretation.TrueHydration => IdealInterpretationPosition.Down,
                SkinTypeInterpretation.Shine => IdealInterpretationPosition.Down,
                SkinTypeInterpretation.Evenness => IdealInterpretationPosition.Down,
                _ => null,
            };
            // Parameters with no arm, such as Wrinkles, Redness, Pores and Sebum, pass a null unit
            // to the result.
            ValueUnit? interpretationUnit = parameter switch {
                SkinTypeInterpretation.TrueHydration => ValueUnit.Percent,
                SkinTypeInterpretation.Pigmentation => ValueUnit.NoUnit,
                SkinTypeInterpretation.SkinAge => ValueUnit.Years,
                SkinTypeInterpretation.Temperature => ValueUnit.NoUnit,
                SkinTypeInterpretation.TemperatureDelta => ValueUnit.Celsius,
                SkinTypeInterpretation.EyeHeight => ValueUnit.NoUnit,
                SkinTypeInterpretation.LipAge => ValueUnit.NoUnit,
                SkinTypeInterpretation.Elasticity => ValueUnit.Millimeter,
                SkinTypeInterpretation.SkinHealthFaceExercise => ValueUnit.NoUnit,
                SkinTypeInterpretation.SkinHealth => ValueUnit.NoUnit,
                SkinTypeInterpretation.Hydration => ValueUnit.NoUnit,
                SkinTypeInterpretation.HydrationRight => ValueUnit.NoUnit,
                SkinTypeInterpretation.Illumination => ValueUnit.NoUnit,
                SkinTypeInterpretation.Scaliness => ValueUnit.NoUnit,
                SkinTypeInterpretation.Shine => ValueUnit.NoUnit,
                SkinTypeInterpretation.FreeImageCapture => ValueUnit.NoUnit,
                SkinTypeInterpretation.Evenness => ValueUnit.NoUnit,
                _ => null,
            };

            // Pores is the only configured parameter for which true is passed in this position.
            // All others pass false.
            bool? useScale = parameter == SkinTypeInterpretation.Pores ? true : null;

            // The bands come from the stored row and are not copied or checked here. The last
            // argument is always true on this path.
            return new MeasurementInterpretationRange(configuration.Ranges, configuration.Parameter, measurePoint, range.Value,
                                                      idealInterpretationPosition ?? IdealInterpretationPosition.DependsOnCategory, interpretationUnit, useScale ?? false, true);
        }

        /// <summary>
        /// Maps an analysis type and parameter to the category used for the lookup. Evaluation and
        /// NeckEvaluation map identically. Limited and General always throw. Evenness accepts only
        /// the Evenness parameter, and Ride accepts six. Any pair without an arm throws
        /// NotImplementedException, not a default category.
        /// </summary>
        public static InterpretationCategory CategoryByTypeAndInterpretation(AnalysisType analysisType, SkinTypeInterpretation interpretation) {
            // Ride maps PoresCombined to the Ride category. GetInterpretation has no Ride arm for
            // PoresCombined, so that pair only works through the static fallback.
            return analysisType switch {
                AnalysisType.Evaluation => interpretation switch {
                    SkinTypeInterpretation.Wrinkles
                        or SkinTypeInterpretation.Redness
                        or SkinTypeInterpretation.Pigmentation
                        or SkinTypeInterpretation.Pores
                        or SkinTypeInterpretation.EyeSagging
                        or SkinTypeInterpretation.Sebum
                        or SkinTypeInterpretation.SebumCombined
                        or SkinTypeInterpretation.SkinAge
                        or SkinTypeInterpretation.Temperature
                        or SkinTypeInterpretation.TemperatureDelta
                        or SkinTypeInterpretation.TrueHydration => InterpretationCategory.Standard,
                    SkinTypeInterpretation.EyeHeight
                        or SkinTypeInterpretation.LipAge
                        or SkinTypeInterpretation.PoresCombined
                        or SkinTypeInterpretation.Elasticity
                        or SkinTypeInterpretation.SkinHealthFaceExercise
                        or SkinTypeInterpretation.SkinHealth
                        or SkinTypeInterpretation.Hydration
                        or SkinTypeInterpretation.HydrationRight
                        or SkinTypeInterpretation.Illumination
                        or SkinTypeInterpretation.Scaliness
                        or SkinTypeInterpretation.Shine
                        or SkinTypeInterpretation.FreeImageCapture
                        or SkinTypeInterpretation.Evenness => InterpretationCategory.Other,
                    _ => throw new NotImplementedException(),
                },
                AnalysisType.NeckEvaluation => interpretation switch {
                    SkinTypeInterpretation.Wrinkles
                        or SkinTypeInterpretation.Redness
                        or SkinTypeInterpretation.Pigmentation
                        or SkinTypeInterpretation.Pores
                        or SkinTypeInterpretation.EyeSagging
                        or SkinTypeInterpretation.Sebum
                        or SkinTypeInterpretation.SebumCombined
                        or SkinTypeInterpretation.SkinAge
                        or SkinTypeInterpretation.Temperature
                        or SkinTypeInterpretation.TemperatureDelta
                        or SkinTypeInterpretation.TrueHydration => InterpretationCategory.Standard,
                    SkinTypeInterpretation.EyeHeight
                        or SkinTypeInterpretation.LipAge
                        or SkinTypeInterpretation.PoresCombined
                        or SkinTypeInterpretation.Elasticity
                        or SkinTypeInterpretation.SkinHealthFaceExercise
                        or SkinTypeInterpretation.SkinHealth
                        or SkinTypeInterpretation.Hydration
                        or SkinTypeInterpretation.HydrationRight
                        or SkinTypeInterpretation.Illumination
                        or SkinTypeInterpretation.Scaliness
                        or SkinTypeInterpretation.Shine
                        or SkinTypeInterpretation.FreeImageCapture
                        or SkinTypeInterpretation.Evenness => InterpretationCategory.Other,
                    _ => throw new NotImplementedException(),
                },
                AnalysisType.Limited => throw new NotImplementedException(),
                AnalysisType.Evenness => interpretation is SkinTypeInterpretation.Evenness ? InterpretationCategory.Other : throw new NotImplementedException(),
                AnalysisType.Ride => interpretation switch {
                    SkinTypeInterpretation.EyeHeight
                        or SkinTypeInterpretation.LipAge
                        or SkinTypeInterpretation.PoresCombined
                        or SkinTypeInterpretation.Elasticity
                        or SkinTypeInterpretation.SkinHealthFaceExercise
                        or SkinTypeInterpretation.Hydration => InterpretationCategory.Ride,
                    _ => throw new NotImplementedException()
                },
                AnalysisType.General => throw new NotImplementedException(),
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// These are the static bands used when no Temperature row is stored. 29 to 32.5 is rated
        /// SlightlyDecreased and 32.5 to 36 is rated SlightlyElevated. The unit passed here is
        /// Celsius, and the last two flags are false.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticTemperatureInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange>
                ranges =
                [
                    new InterpretationValueRange<SkinTypeInterpretationRange>(29, 32.5, SkinTypeInterpretationRange.SlightlyDecreased, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(32.5, 36, SkinTypeInterpretationRange.SlightlyElevated, 1)
                ];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.Temperature, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.SlightlyElevated, IdealInterpretationPosition.Down, ValueUnit.Celsius, false, false);
        }

        /// <summary>
        /// Used for Scaliness. It has three equal bands of width 33 over 0 to 99, for example 40
        /// falls in Moderate. The unit is null.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticScalinessEvennessInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange>
                ranges =
                [
                    new InterpretationValueRange<SkinTypeInterpretationRange>(0, 33, SkinTypeInterpretationRange.Visible, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(33, 66, SkinTypeInterpretationRange.Moderate, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(66, 99, SkinTypeInterpretationRange.Severe, 1)
                ];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.Scaliness, physicalMeasurePoint, SkinTypeInterpretationRange.Visible, 
                                                      IdealInterpretationPosition.Up, null, true, true);
        }

        /// <summary>
        /// A single zero-width band with None and no unit, so a free image capture carries a range
        /// object without any rating scale.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticFreeImageCaptureInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange>
                ranges =
                [
                    new InterpretationValueRange<SkinTypeInterpretationRange>(0, 0, SkinTypeInterpretationRange.None, 1)
                ];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.FreeImageCapture, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.None,
                                                      IdealInterpretationPosition.Down, ValueUnit.NoUnit, false, true);
        }


        /// <summary>
        /// Six consecutive bands of width 2 over 0 to 12. Adjacent bands share their boundary, for
        /// example 4 ends BigPores and starts Gloss.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticPoresCombinedInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange>
                ranges =
                [
                    new InterpretationValueRange<SkinTypeInterpretationRange>(0, 2, SkinTypeInterpretationRange.PoresCombinedVisiblePores, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(2, 4, SkinTypeInterpretationRange.PoresCombinedBigPores, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(4, 6, SkinTypeInterpretationRange.PoresCombinedGloss, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(6, 8, SkinTypeInterpretationRange.PoresCombinedMix, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(8, 10, SkinTypeInterpretationRange.PoresCombinedVisibleCalmSkin, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(10, 12, SkinTypeInterpretationRange.PoresCombinedCalmGloss, 1)
                ];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.PoresCombined, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.PoresCombinedVisiblePores,
                                                      IdealInterpretationPosition.DependsOnCategory, ValueUnit.NoUnit, true, true);
        }

        /// <summary>
        /// Six bands of width 2 over 0 to 12, in the same layout as PoresCombined. The unit is null
        /// and the ideal position is Up.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticSebumCombinedInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange>
                ranges =
                [
                    new InterpretationValueRange<SkinTypeInterpretationRange>(0, 2, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(2, 4, SkinTypeInterpretationRange.SebumCombinedNormal, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(4, 6, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(6, 8, SkinTypeInterpretationRange.SebumCombinedProblematicSkin, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(8, 10, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(10, 12, SkinTypeInterpretationRange.SebumCombinedVeryDry, 1)
                ];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.SebumCombined, physicalMeasurePoint, SkinTypeInterpretationRange.SebumCombinedYoungSkin,
                                                      IdealInterpretationPosition.Up, null, true, true);
        }


        /// <summary>
        /// Two bands split at 50 over 0 to 99. The lower half is rated PigmentationHigh. The unit
        /// is null and both trailing flags are false.
        /// </summary>
        public static MeasurementInterpretationRange GetStaticPigmentationInterpretation(PhysicalMeasurePoint physicalMeasurePoint) {
            List<InterpretationValueRange>
                ranges =
                [
                    new InterpretationValueRange<SkinTypeInterpretationRange>(0, 50, SkinTypeInterpretationRange.PigmentationHigh, 1),
                    new InterpretationValueRange<SkinTypeInterpretationRange>(50, 99, SkinTypeInterpretationRange.PigmentationLow, 1)
                ];

            return new MeasurementInterpretationRange(ranges, SkinTypeInterpretation.Pigmentation, physicalMeasurePoint,
                                                      SkinTypeInterpretationRange.PigmentationHigh, IdealInterpretationPosition.Down, null, false, false);
        }

        #region Legacy individual values

        /// <summary>
        /// Built-in bands for a parameter and category pair. For each parameter only the listed
        /// categories give bands: Shine only under Other, Wrinkles only under Standard, and
        /// EyeHeight under Other and Ride. Every other combination, including Standard for the
        /// Other-only parameters, ends in the ArgumentException below.
        /// </summary>
        public static List<InterpretationValueRange<SkinTypeInterpretationRange>> GetDefaultInterpretationRanges(InterpretationCategory category, SkinTypeInterpretation parameter, AgeGroup ageGroup, PhysicalMeasurePoint measurePoint) {
            var items = parameter switch {
                SkinTypeInterpretation.Wrinkles => category switch {
                    InterpretationCategory.Standard => GetDefaultWrinklesInterpretationRanges(measurePoint, ageGroup),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.Sebum => category switch {
                    InterpretationCategory.Standard => GetDefaultSebumInterpretationRanges(measurePoint, ageGroup),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.TrueHydration => category switch {
                    InterpretationCategory.Standard => GetDefaultTrueHydrationInterpretationRanges(measurePoint, ageGroup),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.Shine => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultShineInterpretationRanges(measurePoint, ageGroup),
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.Redness => category switch {
                    InterpretationCategory.Standard => GetDefaultRednessInterpretationRanges(),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.TemperatureDelta => category switch {
                    InterpretationCategory.Standard => GetDefaultTemperatureDeltaInterpretationRanges(),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.Pores => category switch {
                    InterpretationCategory.Standard => GetDefaultPoresInterpretationRanges(),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.EyeSagging => category switch {
                    InterpretationCategory.Standard => GetDefaultEyeSaggingInterpretationRanges(),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.SkinAge => category switch {
                    InterpretationCategory.Standard => GetDefaultSkinAgeInterpretationRanges(ageGroup),
                    InterpretationCategory.Other    => null,
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.EyeHeight => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultEyeHeightInterpretationRanges(),
                    InterpretationCategory.Ride     => GetDefaultEyeHeightRideInterpretationRanges(ageGroup),
                    _                               => null,
                },
                SkinTypeInterpretation.LipAge => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultLipAgeInterpretationRanges(),
                    InterpretationCategory.Ride     => GetDefaultLipAgeRideInterpretationRanges(ageGroup),
                    _                               => null,
                },
                SkinTypeInterpretation.Elasticity => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultElasticityInterpretationRanges(),
                    InterpretationCategory.Ride     => GetDefaultElasticityRideInterpretationRanges(ageGroup),
                    _                               => null,
                },
                SkinTypeInterpretation.SkinHealthFaceExercise => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultSkinHealthFaceExerciseInterpretationRanges(),
                    InterpretationCategory.Ride     => GetDefaultSkinHealthFaceExerciseRideInterpretationRanges(ageGroup),
                    _                               => null,
                },
                SkinTypeInterpretation.SkinHealth => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultSkinHealthInterpretationRanges(),
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.Hydration => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultHydrationInterpretationRanges(ageGroup),
                    InterpretationCategory.Ride     => GetDefaultHydrationRideInterpretationRanges(ageGroup),
                    _                               => null,
                },
                SkinTypeInterpretation.Illumination => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultIlluminationInterpretationRanges(),
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                SkinTypeInterpretation.Evenness => category switch {
                    InterpretationCategory.Standard => null,
                    InterpretationCategory.Other    => GetDefaultEvennessInterpretationRanges(),
                    InterpretationCategory.Ride     => null,
                    _                               => null,
                },
                _ => null
            };

            // The message lists all four inputs, so an unsupported pair can be found from the log
            // alone.
            return items ?? throw new ArgumentException($"Cannot get default interpretation ranges for {category}, {parameter}, {ageGroup}, {measurePoint}");
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultFoldItemBandWrinklesInterpretationRanges() {
            // Three bands over 0 to 99 split at 34 and 68. All wrinkle zones share these bands.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 34, SkinTypeInterpretationRange.Mild, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(34, 68, SkinTypeInterpretationRange.Medium, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(68, 99, SkinTypeInterpretationRange.High, 1)
            ];
        }

        /// <summary>
        /// Every zone, including unlisted ones through default, returns the same bands, and
        /// ageGroup does not change them. The case list only shows which zones are expected.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultWrinklesInterpretationRanges(PhysicalMeasurePoint measurePoint,
                                                   AgeGroup ageGroup) {
            switch (measurePoint) {
                case PhysicalMeasurePoint.EyeBags:
                case PhysicalMeasurePoint.CrowFeet:
                case PhysicalMeasurePoint.CheekSide:
                case PhysicalMeasurePoint.FoldItemBandLeft:
                case PhysicalMeasurePoint.FoldItemBandRight:
                case PhysicalMeasurePoint.CheekFrontLeft:
                case PhysicalMeasurePoint.CheekFrontRight:
                case PhysicalMeasurePoint.CheekFront:
                case PhysicalMeasurePoint.Menton:
                case PhysicalMeasurePoint.Mouth:
                case PhysicalMeasurePoint.Nose:
                case PhysicalMeasurePoint.UpperLip:
                case PhysicalMeasurePoint.NeckFoldItemBand:
                case PhysicalMeasurePoint.NeckLeft:
                case PhysicalMeasurePoint.NeckMiddle:
                case PhysicalMeasurePoint.NeckRight:
                default:
                    return GetDefaultFoldItemBandWrinklesInterpretationRanges();
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultRednessInterpretationRanges() {
            // Two uneven bands: 0 to 6 is low and 6 to 20 is high.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 6, SkinTypeInterpretationRange.RednessLow, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(6, 20, SkinTypeInterpretationRange.RednessHigh, 1)
            ];
        }

        /// <summary>
        /// The thresholds drop as the age group rises, so the same score rates older in an older
        /// group. For example, 50 is VeryYoung for Age18_29 (below 60) but ProtectedYoung for
        /// Age40_49 (47 to 66). The default covers every group past Age60_69.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSkinAgeInterpretationRanges(AgeGroup ageGroup) {
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return CreateSkinAgeInterpretationRanges(0, 60, 81, 99);
                case AgeGroup.Age30_39:
                    return CreateSkinAgeInterpretationRanges(0, 54, 71, 99);
                case AgeGroup.Age40_49:
                    return CreateSkinAgeInterpretationRanges(0, 47, 66, 99);
                case AgeGroup.Age50_59:
                    return CreateSkinAgeInterpretationRanges(0, 44, 63, 99);
                case AgeGroup.Age60_69:
                    return CreateSkinAgeInterpretationRanges(0, 37, 52, 99);
                default:
                    return CreateSkinAgeInterpretationRanges(0, 33, 44, 99);
            }
        }

        /// <summary>
        /// Builds three adjacent bands that share their inner boundaries. It expects lower &lt;
        /// youngUpper &lt; protectedUpper &lt; upper.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            CreateSkinAgeInterpretationRanges(double lower, double youngUpper, double protectedUpper, double upper) {
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(lower, youngUpper, SkinTypeInterpretationRange.VeryYoung, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(youngUpper, protectedUpper, SkinTypeInterpretationRange.ProtectedYoung, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(protectedUpper, upper, SkinTypeInterpretationRange.Old, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultTrueHydrationInterpretationRanges() {
            // These use 0.1 in the last argument where most integer-scale bands use 1. The highest
            // band runs from 5.8 to 14.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 4.4, SkinTypeInterpretationRange.HighTrueHydration, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(4.4, 5.8, SkinTypeInterpretationRange.MediumTrueHydration, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(5.8, 14, SkinTypeInterpretationRange.LowTrueHydration, 0.1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultTrueHydrationInterpretationRanges(PhysicalMeasurePoint measurePoint, AgeGroup ageGroup) {
            // Every zone, including unlisted ones, gets the same bands, and ageGroup does not
            // change them.
            switch (measurePoint) {
                case PhysicalMeasurePoint.EyeBags:
                case PhysicalMeasurePoint.CrowFeet:
                case PhysicalMeasurePoint.CheekSide:
                case PhysicalMeasurePoint.FoldItemBandLeft:
                case PhysicalMeasurePoint.FoldItemBandRight:
                case PhysicalMeasurePoint.CheekFrontLeft:
                case PhysicalMeasurePoint.CheekFrontRight:
                case PhysicalMeasurePoint.CheekFront:
                case PhysicalMeasurePoint.Menton:
                case PhysicalMeasurePoint.Mouth:
                case PhysicalMeasurePoint.Nose:
                case PhysicalMeasurePoint.UpperLip:
                case PhysicalMeasurePoint.NeckFoldItemBand:
                case PhysicalMeasurePoint.NeckLeft:
                case PhysicalMeasurePoint.NeckMiddle:
                case PhysicalMeasurePoint.NeckRight:
                default:
                    return GetDefaultTrueHydrationInterpretationRanges();
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultPoresInterpretationRanges() {
            // Three bands: fine below 5, visible from 5 to 9, and large up to 15.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 5, SkinTypeInterpretationRange.PoresFine, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(5, 9, SkinTypeInterpretationRange.PoresVisible, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(9, 15, SkinTypeInterpretationRange.PoresLarge, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultEyeSaggingInterpretationRanges() {
            // The lowest scores map to EyeSaggingHigh and the highest to EyeSaggingLow, so a
            // higher score rates as less sagging.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 40, SkinTypeInterpretationRange.EyeSaggingHigh, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(40, 60, SkinTypeInterpretationRange.EyeSaggingMedium, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(60, 99, SkinTypeInterpretationRange.EyeSaggingLow, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSebumInterpretationRanges() {
            // These bands are reached only for zones not handled by the zone switch below, such as
            // ForeHead. They match the CrowFeet Age30_39 numbers.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 44, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(44, 78, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(78, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSebumInterpretationRanges(PhysicalMeasurePoint measurePoint,
                                                AgeGroup ageGroup) {
            // The legacy path does no zone normalisation, so the left and right front-cheek points
            // must be listed here explicitly. Neck zones have their own lower thresholds.
            switch (measurePoint) {
                case PhysicalMeasurePoint.EyeBags:
                    return GetDefaultSebumEyeBagsInterpretationRanges(ageGroup);
                case PhysicalMeasurePoint.CrowFeet:
                    return GetDefaultSebumCrowFeetInterpretationRanges(ageGroup);
                case PhysicalMeasurePoint.CheekSide:
                case PhysicalMeasurePoint.FoldItemBandLeft:
                case PhysicalMeasurePoint.FoldItemBandRight:
                case PhysicalMeasurePoint.CheekFront:
                case PhysicalMeasurePoint.CheekFrontLeft:
                case PhysicalMeasurePoint.CheekFrontRight:
                case PhysicalMeasurePoint.Menton:
                case PhysicalMeasurePoint.Mouth:
                case PhysicalMeasurePoint.Nose:
                case PhysicalMeasurePoint.UpperLip:
                    return GetDefaultSebumFaceInterpretationRanges(ageGroup);
                case PhysicalMeasurePoint.NeckFoldItemBand:
                case PhysicalMeasurePoint.NeckLeft:
                case PhysicalMeasurePoint.NeckMiddle:
                case PhysicalMeasurePoint.NeckRight:
                    return GetDefaultSebumNeckInterpretationRanges(ageGroup);
                default:
                    return GetDefaultSebumInterpretationRanges();
            }
        }

        /// <summary>
        /// The same bands apply to every age group. Most values fall in the wide top band from 20
        /// to 99.
        /// </summary>
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSebumEyeBagsInterpretationRanges(AgeGroup ageGroup) {
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 5, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(5, 20, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(20, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSebumCrowFeetInterpretationRanges(AgeGroup ageGroup) {
            // Both boundaries fall as age rises. At Age18_29 the bands end at 49 and 81, and past
            // Age50_59 they end at 34 and 67. A reading of 45 is therefore Dry for the youngest
            // group but YoungSkin for Age40_49.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 49, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(49, 81, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(81, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age30_39:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 44, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(44, 78, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(78, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age40_49:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 39, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(39, 73, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(73, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age50_59:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 36, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(36, 70, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(70, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 34, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(34, 67, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(67, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSebumFaceInterpretationRanges(AgeGroup ageGroup) {
            // Face zones use lower boundaries than CrowFeet and fall with age, from 32 and 64 at
            // Age18_29 to 24 and 56 for the oldest groups.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 32, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(32, 64, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(64, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age30_39:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 29, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(29, 62, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(62, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age40_49:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 27, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(27, 60, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(60, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age50_59:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 26, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(26, 58, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(58, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 24, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(24, 56, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(56, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSebumNeckInterpretationRanges(AgeGroup ageGroup) {
            // Neck thresholds are the lowest of the sebum sets. For example, 30 is already
            // TooShiny for Age30_39, whose top band starts at 27.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 17, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(17, 31, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(31, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age30_39:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 14, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(14, 27, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(27, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age40_49:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 12, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(12, 25, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(25, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                case AgeGroup.Age50_59:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 10, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(10, 23, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(23, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 8, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(8, 21, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(21, 99, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultTemperatureDeltaInterpretationRanges() {
            // Bands for the temperature difference, not the absolute temperature: 0 to 1, 1 to
            // 1.5, and 1.5 to 2.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1, SkinTypeInterpretationRange.SlightlyDecreased, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(1, 1.5, SkinTypeInterpretationRange.NormalTemperature, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(1.5, 2, SkinTypeInterpretationRange.SlightlyElevated, 0.1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultElasticityInterpretationRanges() {
            // Three uneven bands: 0 to 15, 15 to 21, and 21 to 48.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 15, SkinTypeInterpretationRange.ElasticityWeak, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(15, 21, SkinTypeInterpretationRange.ElasticityMedium, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(21, 48, SkinTypeInterpretationRange.ElasticityStrong, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultIlluminationInterpretationRanges() {
            // The middle band is narrow, only 26 to 28, so small changes near it flip the rating.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 26, SkinTypeInterpretationRange.PoorlyIlluminatedSkin, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(26, 28, SkinTypeInterpretationRange.IlluminatedSkin, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(28, 39, SkinTypeInterpretationRange.WellIlluminatedSkin, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultEyeHeightInterpretationRanges() {
            // The lowest values rate HighEyeHeight, so the rating runs opposite to the raw value.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 3, SkinTypeInterpretationRange.HighEyeHeight, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(3, 7, SkinTypeInterpretationRange.MediumEyeHeight, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(7, 13, SkinTypeInterpretationRange.LowEyeHeight, 0.1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultLipAgeInterpretationRanges() {
            // Bands in steps of 2 up to 4, then a wide top band from 4 to 9.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 2, SkinTypeInterpretationRange.LipAgeYoung, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(2, 4, SkinTypeInterpretationRange.LipAgeMedium, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(4, 9, SkinTypeInterpretationRange.LipAgeOld, 0.1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultEvennessInterpretationRanges() {
            // These use the same boundaries as lip age, 2 and 4 over 0 to 9.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 2, SkinTypeInterpretationRange.EvenSkin, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(2, 4, SkinTypeInterpretationRange.UnevenSpotty, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(4, 9, SkinTypeInterpretationRange.VeryUnevenSkin, 0.1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultShineInterpretationRanges() {
            // These bands are used for every Shine zone except CheekFront. They match the CrowFeet
            // set.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 3, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(3, 6, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(6, 15, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultShineInterpretationRanges(
                PhysicalMeasurePoint measurePoint, AgeGroup ageGroup) {
            // Only CrowFeet and CheekFront have their own methods. Every other zone falls back to
            // the general Shine bands.
            switch (measurePoint) {
                case PhysicalMeasurePoint.CrowFeet:
                    return GetDefaultShineCrowFeetInterpretationRanges(ageGroup);
                case PhysicalMeasurePoint.CheekFront:
                    return GetDefaultShineCheekFrontInterpretationRanges(ageGroup);
                default:
                    return GetDefaultShineInterpretationRanges();
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultShineCrowFeetInterpretationRanges(AgeGroup ageGroup) {
            // These numbers equal the general Shine bands, and ageGroup does not change them.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 3, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(3, 6, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(6, 15, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultShineCheekFrontInterpretationRanges(AgeGroup ageGroup) {
            // Boundaries at 2 and 4 rather than 3 and 6, so the front cheek reads shinier at the
            // same value. Age does not change them.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 2, SkinTypeInterpretationRange.SebumCombinedDry, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(2, 4, SkinTypeInterpretationRange.SebumCombinedYoungSkin, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(4, 15, SkinTypeInterpretationRange.SebumCombinedTooShiny, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSkinHealthFaceExerciseInterpretationRanges() {
            // Fine-grained bands for the Other category. The Ride set below is per age group and
            // caps at 6 instead of 12.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.5, SkinTypeInterpretationRange.SkinHealthImprovable, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(1.5, 3.5, SkinTypeInterpretationRange.SkinHealthGood, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(3.5, 12, SkinTypeInterpretationRange.SkinHealthExcellent, 0.1)
            ];
        }
        
        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSkinHealthInterpretationRanges() {
            // Bands on a 0 to 50 scale in steps of 1, unlike the 0.1-step face exercise bands.
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, 20, SkinTypeInterpretationRange.SkinHealthImprovable, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(20, 38, SkinTypeInterpretationRange.SkinHealthGood, 1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(38, 50, SkinTypeInterpretationRange.SkinHealthExcellent, 1)
            ];
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultHydrationInterpretationRanges(AgeGroup ageGroup) {
            // Age18_29 and Age30_39 share bands, and so do Age40_49 and Age50_59. Groups past that
            // raise both boundaries by one more, to 8 and 13.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 6, SkinTypeInterpretationRange.HydrationLow, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(6, 11, SkinTypeInterpretationRange.HydrationMedium, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(11, 28, SkinTypeInterpretationRange.HydrationHigh, 1)
                    ];
                case AgeGroup.Age30_39:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 6, SkinTypeInterpretationRange.HydrationLow, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(6, 11, SkinTypeInterpretationRange.HydrationMedium, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(11, 28, SkinTypeInterpretationRange.HydrationHigh, 1)
                    ];
                case AgeGroup.Age40_49:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 7, SkinTypeInterpretationRange.HydrationLow, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(7, 12, SkinTypeInterpretationRange.HydrationMedium, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(12, 28, SkinTypeInterpretationRange.HydrationHigh, 1)
                    ];
                case AgeGroup.Age50_59:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 7, SkinTypeInterpretationRange.HydrationLow, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(7, 12, SkinTypeInterpretationRange.HydrationMedium, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(12, 28, SkinTypeInterpretationRange.HydrationHigh, 1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 8, SkinTypeInterpretationRange.HydrationLow, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(8, 13, SkinTypeInterpretationRange.HydrationMedium, 1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(13, 28, SkinTypeInterpretationRange.HydrationHigh, 1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultElasticityRideInterpretationRanges(AgeGroup ageGroup) {
            // Only Age18_29 gets its own bands. Every other group uses the default: 0 to 3, 3 to
            // 6, and 6 to 8.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 2, SkinTypeInterpretationRange.ElasticityWeak, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2, 4, SkinTypeInterpretationRange.ElasticityMedium, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(4, 8, SkinTypeInterpretationRange.ElasticityStrong, 0.1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 3, SkinTypeInterpretationRange.ElasticityWeak, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(3, 6, SkinTypeInterpretationRange.ElasticityMedium, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(6, 8, SkinTypeInterpretationRange.ElasticityStrong, 0.1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultEyeHeightRideInterpretationRanges(AgeGroup ageGroup) {
            // Only the first boundary changes with age. 2.1 and the top of 3.2 are shared by every
            // group. For example, 1.0 is Medium for Age18_29 but High for Age30_39.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 0.5, SkinTypeInterpretationRange.HighEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0.5, 2.1, SkinTypeInterpretationRange.MediumEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LowEyeHeight, 0.1)
                    ];
                case AgeGroup.Age30_39:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.5, SkinTypeInterpretationRange.HighEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.5, 2.1, SkinTypeInterpretationRange.MediumEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LowEyeHeight, 0.1)
                    ];
                case AgeGroup.Age40_49:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.3, SkinTypeInterpretationRange.HighEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.3, 2.1, SkinTypeInterpretationRange.MediumEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LowEyeHeight, 0.1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.1, SkinTypeInterpretationRange.HighEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.1, 2.1, SkinTypeInterpretationRange.MediumEyeHeight, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LowEyeHeight, 0.1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultLipAgeRideInterpretationRanges(AgeGroup ageGroup) {
            // The boundaries equal the eye-height Ride set for each age group.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 0.5, SkinTypeInterpretationRange.LipAgeYoung, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0.5, 2.1, SkinTypeInterpretationRange.LipAgeMedium, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LipAgeOld, 0.1)
                    ];
                case AgeGroup.Age30_39:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.5, SkinTypeInterpretationRange.LipAgeYoung, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.5, 2.1, SkinTypeInterpretationRange.LipAgeMedium, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LipAgeOld, 0.1)
                    ];
                case AgeGroup.Age40_49:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.3, SkinTypeInterpretationRange.LipAgeYoung, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.3, 2.1, SkinTypeInterpretationRange.LipAgeMedium, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LipAgeOld, 0.1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.1, SkinTypeInterpretationRange.LipAgeYoung, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.1, 2.1, SkinTypeInterpretationRange.LipAgeMedium, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.1, 3.2, SkinTypeInterpretationRange.LipAgeOld, 0.1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultSkinHealthFaceExerciseRideInterpretationRanges(AgeGroup ageGroup) {
            // Age18_29 and Age30_39 share bands, and so do Age40_49 and Age50_59. The top is
            // always 6.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.2, SkinTypeInterpretationRange.SkinHealthImprovable, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.2, 3, SkinTypeInterpretationRange.SkinHealthGood, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(3, 6, SkinTypeInterpretationRange.SkinHealthExcellent, 0.1)
                    ];
                case AgeGroup.Age30_39:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.2, SkinTypeInterpretationRange.SkinHealthImprovable, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.2, 3, SkinTypeInterpretationRange.SkinHealthGood, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(3, 6, SkinTypeInterpretationRange.SkinHealthExcellent, 0.1)
                    ];
                case AgeGroup.Age40_49:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.3, SkinTypeInterpretationRange.SkinHealthImprovable, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.3, 2.6, SkinTypeInterpretationRange.SkinHealthGood, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.6, 6, SkinTypeInterpretationRange.SkinHealthExcellent, 0.1)
                    ];
                case AgeGroup.Age50_59:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.3, SkinTypeInterpretationRange.SkinHealthImprovable, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.3, 2.6, SkinTypeInterpretationRange.SkinHealthGood, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.6, 6, SkinTypeInterpretationRange.SkinHealthExcellent, 0.1)
                    ];
                default:
                    return [
                        new InterpretationValueRange<SkinTypeInterpretationRange>(0, 1.4, SkinTypeInterpretationRange.SkinHealthImprovable, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(1.4, 2.7, SkinTypeInterpretationRange.SkinHealthGood, 0.1),
                        new InterpretationValueRange<SkinTypeInterpretationRange>(2.7, 6, SkinTypeInterpretationRange.SkinHealthExcellent, 0.1)
                    ];
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            GetDefaultHydrationRideInterpretationRanges(AgeGroup ageGroup) {
            // For example, Age30_39 gives 0 to 0.6 low, 0.6 to 1.3 medium and 1.3 to 8 high. Every
            // group past Age40_49 uses 0.9 and 2.
            switch (ageGroup) {
                case AgeGroup.Age18_29:
                    return CreateHydrationRideInterpretationRanges(0.5, 1.2, 8);
                case AgeGroup.Age30_39:
                    return CreateHydrationRideInterpretationRanges(0.6, 1.3, 8);
                case AgeGroup.Age40_49:
                    return CreateHydrationRideInterpretationRanges(0.7, 1.4, 8);
                default:
                    return CreateHydrationRideInterpretationRanges(0.9, 2, 8);
            }
        }

        private static List<InterpretationValueRange<SkinTypeInterpretationRange>>
            CreateHydrationRideInterpretationRanges(double lowUpper, double mediumUpper, double upper) {
            return [
                new InterpretationValueRange<SkinTypeInterpretationRange>(0, lowUpper, SkinTypeInterpretationRange.HydrationLow, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(lowUpper, mediumUpper, SkinTypeInterpretationRange.HydrationMedium, 0.1),
                new InterpretationValueRange<SkinTypeInterpretationRange>(mediumUpper, upper, SkinTypeInterpretationRange.HydrationHigh, 0.1)
            ];
        }

        #endregion
    }
}
