/*
 * Names the body location where a measurement was taken. Each location has a localized display
 * label and a Category attribute that places it in the hair, face, body, arms or legs group.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PhysicalMeasurePoint
    {
        /// <summary>
        /// Undefined and All are fixed at 0 and 1 and have no Category, so they belong to no region
        /// group.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_Undefined))]
        Undefined=0,
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_All))]
        All=1,
        /// <summary>
        /// From here the numbers are implicit and follow declaration order: HairScalp is 2,
        /// Forehead is 3 and Feet is 17. Inserting a member shifts every later number.
        /// </summary>
        [Category("Hair")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_HairScalp))]
        HairScalp,
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_Forehead))]
        Forehead,
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_Face))]
        Face,
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_EyeRegion))]
        EyeRegion,
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_Temple))]
        Temple,
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_LeftCheek))]
        LeftCheek,
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_RightCheek))]
        RightCheek,
        /// <summary>
        /// Cheeks is a combined area and sits beside the separate LeftCheek and RightCheek points,
        /// with a label of its own.
        /// </summary>
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_Cheek))]
        Cheeks,
        [Category("Face")]
        [Display(ResourceType = typeof(UIText), Name =nameof(UIText.Label_Chin))]
        Chin,
        [Category("Body")]
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_NeckDecollete))]
        NeckDecollete,
        [Category("Body")]
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Chest))]
        Chest,
        [Category("Body")]
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SkinArea_Back))]
        Back,
        /// <summary>
        /// Arms and Hands share the Arms category, just as Legs and Feet share Legs.
        /// </summary>
        [Category("Arms")]
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Arm))]
        Arms,
        [Category("Arms")]
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Hand))]
        Hands,
        [Category("Legs")]
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Leg))]
        Legs,
        [Category("Legs")]
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Foot))]
        Feet,
    }
}
