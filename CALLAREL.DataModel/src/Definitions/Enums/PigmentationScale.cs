/*
 * Selects the pigmentation reference scale: one for all skin colour types or one for Caucasian
 * skin, each with a localized label.
 */
using System.ComponentModel.DataAnnotations;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    public enum PigmentationScale
    {
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_AllSkinColorTypes))]
        All,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Caucasian))]
        Caucasian
    }
}
