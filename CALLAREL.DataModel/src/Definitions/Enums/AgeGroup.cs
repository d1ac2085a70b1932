/*
 * Sorts a person's age into eight groups, each with a fixed display label.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Written to JSON as member names, so renaming a member breaks stored data but reordering
    /// members does not.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AgeGroup
    {
        [Display(Name = "< 20")]
        AgeGroupUnder20,
        [Display(Name = "20 - 29")]
        AgeGroup20to29,
        [Display(Name = "30 - 39")]
        AgeGroup30to39,
        [Display(Name = "40 - 49")]
        AgeGroup40to49,
        [Display(Name = "50 - 59")]
        AgeGroup50to59,
        [Display(Name = "60 - 69")]
        AgeGroup60to69,
        [Display(Name = "70 - 79")]
        AgeGroup70to79,
        [Display(Name = "80+")]
        AgeGroup80plus
    }
}
