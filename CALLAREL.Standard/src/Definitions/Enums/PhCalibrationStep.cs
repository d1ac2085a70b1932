/*
 * Steps of a pH calibration, declared in the sequence preparation, first buffer measurement,
 * cleaning, second buffer measurement, result. Both measuring steps display the same localized
 * label, so only their member names tell them apart.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    using System.ComponentModel.DataAnnotations;

    using CALLAREL.Localization;

    public enum PhCalibrationStep
    {
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Preparation))]
        Preparation,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_phBufferSolution))]
        MeasureFirstPh,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Cleaning))]
        CleanProbe,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_phBufferSolution))]
        MeasureSecondPh,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Result))]
        Result
    }
}
