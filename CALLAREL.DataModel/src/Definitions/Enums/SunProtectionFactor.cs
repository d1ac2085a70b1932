/*
 * Lists the SPF levels a product can carry. Each is shown as its literal Display text but written
 * to JSON by member name, so SPF_50Plus serializes as "SPF_50Plus", not "50+". SPF_6 is 0, the
 * default value.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Represents a sun protection factor value.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SunProtectionFactor
    {
        [Display(Name = "6")]
        SPF_6,
        [Display(Name = "10")]
        SPF_10,
        [Display(Name = "15")]
        SPF_15,
        [Display(Name = "20")]
        SPF_20,
        [Display(Name = "30")]
        SPF_30,
        [Display(Name = "40")]
        SPF_40,
        [Display(Name = "50")]
        SPF_50,
        [Display(Name = "50+")]
        SPF_50Plus
    }
}
