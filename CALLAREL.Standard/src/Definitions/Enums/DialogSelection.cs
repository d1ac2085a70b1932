/*
 * Choices a dialog can offer, each shown under a localized label taken from the UIText resources
 * through its Display attribute. Because Name uses nameof, the compiler checks each label key
 * against the resource class. Renaming a resource property without changing it here therefore
 * stops the build. Ok is the first member, so it is the default value.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    using System.ComponentModel.DataAnnotations;

    using CALLAREL.Localization;

    public enum DialogSelection
    {
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Ok))]
        Ok,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Yes))]
        Yes,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_YesToAll))]
        YesToAll,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_No))]
        No,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Accept))]
        Accept,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Cancel))]
        Cancel,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Save))]
        Save,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_ContinueWithoutSaving))]
        ContinueWithoutSaving,
        /// <summary>
        /// The last four choices name where an image or link comes from, rather than an answer to a
        /// question.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_InputUrl))]
        InputUrl,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SelectFile))]
        SelectFile,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Webcam))]
        Webcam,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SelectPlaceholderImage))]
        SelectPlaceholderImage
    }
}
