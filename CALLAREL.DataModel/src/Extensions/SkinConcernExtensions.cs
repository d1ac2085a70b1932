/*
 * Checks whether a SkinConcern matches one SkinTypeInterpretationRange, or any range in a set.
 * Each listed concern matches one or two specific ranges by equality. The set-based method passes
 * each range to the single-range method, and a null or empty set gives false.
 */
using CALLAREL.DataModel.Definitions.Enums;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Extensions
{
    public static class SkinConcernExtensions
    {
        public static bool IsEqualToInterpretationRanges(this SkinConcern concern, IEnumerable<SkinTypeInterpretationRange>? ranges)
        {
            return ranges?.Any(r => concern.IsEqualToInterpretationRange(r)) == true;
        }

        public static bool IsEqualToInterpretationRange(this SkinConcern concern, SkinTypeInterpretationRange range)
        {
            // UnevenSkinTone is the only concern with two matches, PigmentationSkinToneUneven or
            // ComplexionUneven. A concern without an arm never matches any range.
            return concern switch
            {
                SkinConcern.Redness => range == SkinTypeInterpretationRange.RednessIncreased,
                SkinConcern.LinesWrinkles => range == SkinTypeInterpretationRange.WrinklesMany,
                SkinConcern.LargeCoarsePores => range == SkinTypeInterpretationRange.PoresCoarseMany,
                SkinConcern.DryTensionFeeling => range == SkinTypeInterpretationRange.MoistureDry,
                SkinConcern.UnevenSkinTone => range == SkinTypeInterpretationRange.PigmentationSkinToneUneven
                                              || range == SkinTypeInterpretationRange.ComplexionUneven,
                SkinConcern.OilySkin => range == SkinTypeInterpretationRange.SebumOily,
                _ => false,
            };
        }
    }
}
