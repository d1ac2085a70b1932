/*
 * Keys for ISettingsService, which passes every value as object, so callers must know the type
 * stored under each key. Members carry implicit numbers, so inserting one in the middle renumbers
 * every member after it.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    public enum Setting
    {
        Language,
        ApplicationScale,
        IsApplicationScaleConfigured,
        IsRestApiConfigured,
        RestApiConfiguration,
        GeneralSettings,
        ConcernSettings,
        DeviceSettings,
        LayoutSettings,
        AnalysisSettings,
        InterpretationSettings,
        ProductSettings,
        IsAdvancedSettingsActive,
        OptimalPixelclock,
        IsOptimalPixelclockDetermined,
        PhCalibrationResults,
        IsFirstStart,
        ResetAnalysisSettings,
        ResetLicenseEvaluation,
        /// <summary>
        /// The base address of the product web API.
        /// </summary>
        ProductWebApiUrl
    }
}
