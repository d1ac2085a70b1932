/*
 * Sort orders for lists. The date orders take localized labels from UIText, while the alphabetical
 * orders carry fixed arrow labels that are the same in every language.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    using System.ComponentModel.DataAnnotations;

    using CALLAREL.Localization;

    public enum SortOrder
    {
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SortByFirst))]
        ByDateTimeAscending,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SortByLast))]
        ByDateTimeDescending,
        [Display(Name = "A → Z")]
        ByAlphabetAscending,
        [Display(Name = "Z → A")]
        ByAlphabetDescending
    }
}
