/*
 * Builds InterpretationSelection objects from ProfileInterpretation identifiers.
 * CreateFromIdentifiers walks the identifiers and asks CreateFromIdentifier for each one, keeping
 * only the non-null results. CreateFromIdentifier looks up the fixed list of
 * SkinTypeInterpretationRange values for the identifier. It then wraps the identifier and that
 * list in a new selection, passing false as the third argument. An identifier with no list in the
 * lookup is dropped without an error, so the result can be shorter than the input.
 */
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.DataModel.Factories
{
    public static class InterpretationSelectionFactory
    {
        /// <summary>
        /// Duplicates are not removed, so an identifier given twice yields two separate selections.
        /// Passing null for identifiers throws a NullReferenceException when the foreach starts.
        /// For example, Moisture, Porphyrin and an unlisted identifier give two selections, one
        /// with three Moisture ranges and one with three Porphyrin ranges.
        /// </summary>
        public static IEnumerable<InterpretationSelection> CreateFromIdentifiers(IEnumerable<ProfileInterpretation> identifiers)
        {
            // The selections are all built into a List before returning, so enumerating the result
            // again doesn't repeat the lookups or create new selection objects.
            List<InterpretationSelection> selections = new List<InterpretationSelection>();
            foreach (ProfileInterpretation identifier in identifiers)
            {
                InterpretationSelection? selection = CreateFromIdentifier( identifier );
                // A null result means the lookup has no ranges for this identifier, and it is
                // skipped.
                if (selection != null)
                {
                    selections.Add(selection);
                }
            }
            return selections;
        }

        public static InterpretationSelection? CreateFromIdentifier(ProfileInterpretation identifier)
        {
            IEnumerable<SkinTypeInterpretationRange>? ranges = GetSkinTypeInterpretationRanges(identifier);
            // A null result means the identifier has no entry. The lookup never returns an empty
            // list, so every selection built here has at least two ranges.
            if (ranges == null)
            {
                return null;
            }
            // Each call gets a newly allocated array from the lookup, so selections from separate
            // calls never share a range array.
            return new InterpretationSelection(identifier, ranges, false);
        }

        /// <summary>
        /// Returns, per interpretation, the range values in a fixed order that the selection
        /// receives unchanged. Barrier has two ranges, Sebum and Pores have six each, and every
        /// other listed interpretation has three. A new interpretation needs an arm here and in
        /// IsMeasureableWithDevice; without it, this factory drops the interpretation and the
        /// device check reports it as not measurable.
        /// </summary>
        private static IEnumerable<SkinTypeInterpretationRange>? GetSkinTypeInterpretationRanges(ProfileInterpretation identifier)
        {
            switch (identifier)
            {
                // Moisture Interpretation
                case ProfileInterpretation.Moisture:
                    // Every case builds a new array on each call instead of reusing a shared
                    // static one.
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.MoistureDry,
                        SkinTypeInterpretationRange.MoistureSlightlyDry,
                        SkinTypeInterpretationRange.MoisturePreventLoss,
                    };
                // TEWL Interpretation
                case ProfileInterpretation.Barrier:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.BarrierProtectionRecommended,
                        SkinTypeInterpretationRange.BarrierPreventiveProtection
                    };
                // Melanin AKA Pigmentation Interpretation
                case ProfileInterpretation.PigmentationSkinTone:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.PigmentationSkinToneEven,
                        SkinTypeInterpretationRange.PigmentationSkinToneMedium,
                        SkinTypeInterpretationRange.PigmentationSkinToneUneven,
                    };
                case ProfileInterpretation.Redness:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.RednessBarely,
                        SkinTypeInterpretationRange.RednessSlightyIncreased,
                        SkinTypeInterpretationRange.RednessIncreased,
                    };
                case ProfileInterpretation.Sebum:
                    // Sebum's list ends with SebumCombinedCombinationSkin after SebumOily, so its
                    // last entry is not the oiliest value.
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.SebumLowOil,
                        SkinTypeInterpretationRange.SebumCombinedBalancedLowOil,
                        SkinTypeInterpretationRange.SebumBalanced,
                        SkinTypeInterpretationRange.SebumCombinedBalancedOily,
                        SkinTypeInterpretationRange.SebumOily,
                        SkinTypeInterpretationRange.SebumCombinedCombinationSkin,
                    };
                case ProfileInterpretation.Elasticity:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.ElasticityReduced,
                        SkinTypeInterpretationRange.ElasticitySlightlyReduced,
                        SkinTypeInterpretationRange.ElasticityPreventLoss,
                    };
                case ProfileInterpretation.Microcirculation:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.MicrocirculationReduced,
                        SkinTypeInterpretationRange.MicrocirculationSlightlyReduced,
                        SkinTypeInterpretationRange.MicrocirculationNormal,
                    };
                case ProfileInterpretation.PhValue:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.PhValueAcidicRange,
                        SkinTypeInterpretationRange.PhValueNormal,
                        SkinTypeInterpretationRange.PhValueIncreased,
                    };
                case ProfileInterpretation.Pores:
                    // Pores uses only the PoresCombined values.
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.PoresCombinedFew,
                        SkinTypeInterpretationRange.PoresCombinedFewMedium,
                        SkinTypeInterpretationRange.PoresCombinedMedium,
                        SkinTypeInterpretationRange.PoresCombinedMediumMany,
                        SkinTypeInterpretationRange.PoresCombinedManyFine,
                        SkinTypeInterpretationRange.PoresCombinedMany,
                    };
                case ProfileInterpretation.Complexion:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.ComplexionEven,
                        SkinTypeInterpretationRange.ComplexionMedium,
                        SkinTypeInterpretationRange.ComplexionUneven,
                    };
                case ProfileInterpretation.Spots:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.SpotsFew,
                        SkinTypeInterpretationRange.SpotsMedium,
                        SkinTypeInterpretationRange.SpotsPronounced,
                    };
                case ProfileInterpretation.Wrinkles:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.WrinklesFew,
                        SkinTypeInterpretationRange.WrinklesMedium,
                        SkinTypeInterpretationRange.WrinklesMany,
                    };
                case ProfileInterpretation.ScalinessEvenness:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.ScalinessEvennessEven,
                        SkinTypeInterpretationRange.ScalinessAmountMedium,
                        SkinTypeInterpretationRange.ScalinessEvennessUneven,
                    };
                case ProfileInterpretation.Porphyrin:
                    return new SkinTypeInterpretationRange[]
                    {
                        SkinTypeInterpretationRange.PorphyrinFew,
                        SkinTypeInterpretationRange.PorphyrinMedium,
                        SkinTypeInterpretationRange.PorphyrinMany,
                    };
                // Any identifier without a case ends here with null, which CreateFromIdentifier
                // passes on and CreateFromIdentifiers filters out.
                default:
                    return null;
            }
        }
    }
}
