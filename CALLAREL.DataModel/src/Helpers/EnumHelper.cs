/*
 * Converts stored identifiers and enum values into the data model's enums or into localized UI
 * text. Two methods map history strings, in German, legacy and current spellings, to
 * SkinTypeInterpretationRange or SkinTypeInterpretation through a try-style out parameter. Two
 * more methods build display labels from UIText for a gender or for an age-group range. The
 * methods share no state.
 */
using System.Collections.Generic;
using System.Linq;
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// This (mapping) method only exists to ensure backwards compatibility. Values in the history in the past were saved
        /// as strings based on the German version of the scale. This method will try parse those values from the history and 
        /// return the corresponding versions of the new enum.
        /// </summary>
        /// <param name="identifier">The identifier (old or new) for a SkinType range.</param>
        /// <param name="updatedIdentifier">The new identifier corresponding to the one given.</param>
        /// <returns>Wether the given identifier was parsable.</returns>
        public static bool UpdateSkinTypeInterpretationRange(string identifier, out SkinTypeInterpretationRange? updatedIdentifier)
        {
            // Matching is exact, case-sensitive string equality against the constants in
            // SkinTypeStringLiterals, and several spellings map to one value. Microcirculation
            // values accept their DE and current literals, Spots values also accept Legacy, and
            // Sebum values also accept LegacyCode, 25 arms in all. Any other string falls to the
            // discard arm and yields null. A switch expression rejects an arm whose constant is
            // already matched, so a new literal equal to an existing one will not compile.
            SkinTypeInterpretationRange? result = identifier switch
            {
                SkinTypeStringLiterals.SkinTypeInterpretationRange.MicrocirculationReducedDE
                    => SkinTypeInterpretationRange.MicrocirculationReduced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.MicrocirculationNormalDE
                    => SkinTypeInterpretationRange.MicrocirculationNormal,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsFewDE => SkinTypeInterpretationRange.SpotsFew,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsMediumDE => SkinTypeInterpretationRange.SpotsMedium,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsPronouncedDE =>
                    SkinTypeInterpretationRange.SpotsPronounced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumOilyDE => SkinTypeInterpretationRange.SebumOily,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumLowOilDE => SkinTypeInterpretationRange.SebumLowOil,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumBalancedDE =>
                    SkinTypeInterpretationRange.SebumBalanced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsFewLegacy => SkinTypeInterpretationRange.SpotsFew,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsMediumLegacy => SkinTypeInterpretationRange.SpotsMedium,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsPronouncedLegacy =>
                    SkinTypeInterpretationRange.SpotsPronounced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumOilyLegacy => SkinTypeInterpretationRange.SebumOily,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumLowOilLegacy => SkinTypeInterpretationRange.SebumLowOil,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumBalancedLegacy =>
                    SkinTypeInterpretationRange.SebumBalanced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumOilyLegacyCode => SkinTypeInterpretationRange.SebumOily,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumLowOilLegacyCode =>
                    SkinTypeInterpretationRange.SebumLowOil,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumBalancedLegacyCode =>
                    SkinTypeInterpretationRange.SebumBalanced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.MicrocirculationReduced
                    => SkinTypeInterpretationRange.MicrocirculationReduced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.MicrocirculationNormal
                    => SkinTypeInterpretationRange.MicrocirculationNormal,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsFew => SkinTypeInterpretationRange.SpotsFew,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsMedium => SkinTypeInterpretationRange.SpotsMedium,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SpotsPronounced =>
                    SkinTypeInterpretationRange.SpotsPronounced,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumOily => SkinTypeInterpretationRange.SebumOily,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumLowOil => SkinTypeInterpretationRange.SebumLowOil,
                SkinTypeStringLiterals.SkinTypeInterpretationRange.SebumBalanced => SkinTypeInterpretationRange.SebumBalanced,
                _ => default(SkinTypeInterpretationRange?),
            };

            // The null from the discard arm is the only failure signal. A matched value is never
            // null, because every other arm yields an enum member.
            if (result is null)
            {
                updatedIdentifier = null;
                return false;
            }
            else
            {
                updatedIdentifier = result;
                return true;
            }
        }

        /// <summary>
        /// This (mapping) method only exists to ensure backwards compatibility. Values in the history in the past were saved
        /// as strings based on the German version of the scale. This method will try parse those values from the history and
        /// return the corresponding versions of the new enum.
        /// </summary>
        /// <param name="identifier">The identifier (old or new) for a SkinType range.</param>
        /// <param name="updatedIdentifier">The new identifier corresponding to the one given.</param>
        /// <returns>Wether the given identifier was parsable.</returns>
        public static bool UpdateSkinTypeInterpretation(string identifier, out SkinTypeInterpretation? updatedIdentifier)
        {
            // Same scheme with ten arms: each of the five interpretations accepts its DE literal
            // and its current literal, and anything else becomes null.
            SkinTypeInterpretation? result = identifier switch
            {
                SkinTypeStringLiterals.SkinTypeInterpretation.PoresFineDE => SkinTypeInterpretation.PoresFine,
                SkinTypeStringLiterals.SkinTypeInterpretation.PoresCoarseDE => SkinTypeInterpretation.PoresCoarse,
                SkinTypeStringLiterals.SkinTypeInterpretation.SpotsDistinctDE => SkinTypeInterpretation.SpotsDistinct,
                SkinTypeStringLiterals.SkinTypeInterpretation.WrinklesDE => SkinTypeInterpretation.Wrinkles,
                SkinTypeStringLiterals.SkinTypeInterpretation.ComplexionDE => SkinTypeInterpretation.Complexion,
                SkinTypeStringLiterals.SkinTypeInterpretation.PoresFine => SkinTypeInterpretation.PoresFine,
                SkinTypeStringLiterals.SkinTypeInterpretation.PoresCoarse => SkinTypeInterpretation.PoresCoarse,
                SkinTypeStringLiterals.SkinTypeInterpretation.SpotsDistinct => SkinTypeInterpretation.SpotsDistinct,
                SkinTypeStringLiterals.SkinTypeInterpretation.Wrinkles => SkinTypeInterpretation.Wrinkles,
                SkinTypeStringLiterals.SkinTypeInterpretation.Complexion => SkinTypeInterpretation.Complexion,
                _ => default(SkinTypeInterpretation?),
            };

            // Mirrors the range method: false with a null out value, otherwise true with the
            // mapped enum.
            if (result is null)
            {
                updatedIdentifier = null;
                return false;
            }
            else
            {
                updatedIdentifier = result;
                return true;
            }
        }

        public static string GenderToProductString(Gender gender)
        {
            // Male and Female get their own labels. Every other Gender value falls to the combined
            // label, including any undeclared number cast to the enum.
            switch (gender)
            {
                case Gender.Male:
                    return UIText.Label_ProductHim;
                case Gender.Female:
                    return UIText.Label_ProductHer;
                default:
                    return UIText.Label_ProductHerHim;
            }
        }

        public static string AgeGroupListToString(IEnumerable<AgeGroup> ageGroups, bool isShort = false)
        {
            // Only the first and last elements are read, so callers must pass the groups in order.
            // Groups in between are ignored and gaps are not shown. The sequence is enumerated
            // twice, by FirstOrDefault and by LastOrDefault, and an empty one gives
            // default(AgeGroup) for both.
            AgeGroup firstAgeGroup = ageGroups.FirstOrDefault();
            AgeGroup lastAgeGroup = ageGroups.LastOrDefault();

            string ageGroupString = string.Empty;
            // The long form starts with the age label and a space; the short form has no prefix.
            if (!isShort)
            {
                ageGroupString = UIText.Label_Age + " ";
            }

            // Spanning AgeGroupUnder20 to AgeGroup80plus replaces the whole string, prefix
            // included, with the all-ages label whatever isShort is. This happens even if groups
            // in between are missing.
            if (firstAgeGroup == AgeGroup.AgeGroupUnder20 && lastAgeGroup == AgeGroup.AgeGroup80plus)
            {
                ageGroupString = UIText.Label_AllAges;
            }
            else if (firstAgeGroup == lastAgeGroup)
            {
                // A single group, or equal first and last groups, uses the enum's
                // display-attribute text instead of the UIText bound labels below.
                string firstAgeGroupString = firstAgeGroup.GetDisplayAttributeStringFromEnum();
                ageGroupString += firstAgeGroupString;
            }
            else
            {
                string firstAgeGroupString;
                // The first group picks a lower-bound label. AgeGroup80plus has no case here, so
                // it throws when it is first and the last group differs.
                switch (firstAgeGroup)
                {
                    case AgeGroup.AgeGroupUnder20:
                        firstAgeGroupString = UIText.Label_AgeUnder20;
                        break;
                    case AgeGroup.AgeGroup20to29:
                        firstAgeGroupString = UIText.Label_Age20;
                        break;
                    case AgeGroup.AgeGroup30to39:
                        firstAgeGroupString = UIText.Label_Age30;
                        break;
                    case AgeGroup.AgeGroup40to49:
                        firstAgeGroupString = UIText.Label_Age40;
                        break;
                    case AgeGroup.AgeGroup50to59:
                        firstAgeGroupString = UIText.Label_Age50;
                        break;
                    case AgeGroup.AgeGroup60to69:
                        firstAgeGroupString = UIText.Label_Age60;
                        break;
                    case AgeGroup.AgeGroup70to79:
                        firstAgeGroupString = UIText.Label_Age70;
                        break;
                    default:
                        throw new System.Runtime.CompilerServices.SwitchExpressionException(firstAgeGroup);
                }

                string lastAgeGroupString;
                // The last group picks an upper-bound label. AgeGroupUnder20 has no case here, so
                // it throws when it is last and the first group differs.
                switch (lastAgeGroup)
                {
                    case AgeGroup.AgeGroup20to29:
                        lastAgeGroupString = UIText.Label_Age29;
                        break;
                    case AgeGroup.AgeGroup30to39:
                        lastAgeGroupString = UIText.Label_Age39;
                        break;
                    case AgeGroup.AgeGroup40to49:
                        lastAgeGroupString = UIText.Label_Age49;
                        break;
                    case AgeGroup.AgeGroup50to59:
                        lastAgeGroupString = UIText.Label_Age59;
                        break;
                    case AgeGroup.AgeGroup60to69:
                        lastAgeGroupString = UIText.Label_Age69;
                        break;
                    case AgeGroup.AgeGroup70to79:
                        lastAgeGroupString = UIText.Label_Age79;
                        break;
                    case AgeGroup.AgeGroup80plus:
                        lastAgeGroupString = UIText.Label_AgeOver80;
                        break;
                    default:
                        throw new System.Runtime.CompilerServices.SwitchExpressionException(lastAgeGroup);
                }
                // Example: groups AgeGroup30to39, AgeGroup40to49 and AgeGroup50to59 with isShort
                // false give Label_Age, a space, Label_Age30, Label_Until and Label_Age59 in
                // sequence. With isShort true the label and the space are left out.
                ageGroupString += firstAgeGroupString + UIText.Label_Until + lastAgeGroupString;
            }

            return ageGroupString;
        }
    }
}
