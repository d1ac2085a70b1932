/*
 * Groups interpretation settings into probe, camera and VisioFace categories; there is no
 * converter attribute, and the numbers 0 to 2 follow declaration order.
 */
using System.ComponentModel.DataAnnotations;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    public enum InterpretationCategory
    {
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Probe))]
        Probe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Camera))]
        Camera,
        [Display(Name = "VisioFace®")]
        Visioface
    }
}
