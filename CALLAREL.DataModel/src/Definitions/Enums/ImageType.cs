/*
 * Kinds of images an analysis can hold, serialized by name and labelled for display.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ImageType
    {
        /// <summary>
        /// Values are set explicitly from 0 to 4, so the numbers stay the same even if members are
        /// reordered.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_OriginalImage))]
        RawImage = 0,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Result))]
        ResultImage = 1,
        /// <summary>
        /// The 3D label is a literal and is not localized.
        /// </summary>
        [Display(Name = "3D")] 
        Image3D = 2,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_UVLike))]
        UVLike = 3,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_ColorEnhanced))]
        ColorEnhanced = 4,
    }
}
