using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CALLAREL.Localization;
using System.ComponentModel.DataAnnotations;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Represents an angle from which the captured images of VISIOFACE shot were taken.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VisiofaceAngle
    {
        /// <summary>
        /// Left45 and Right45 are labelled only as left and right; the 45 exists only in the member
        /// names and does not appear in the labels.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Front")]
        Front,
        [Display(ResourceType = typeof(UIText), Name = "Label_Left")]
        Left45,
        [Display(ResourceType = typeof(UIText), Name = "Label_Right")]
        Right45
    }
}
