/*
 * Switches the UI language at run time by setting one culture on the WPFLocalizeExtension engine,
 * on every listed resource class and on HandyControl's configuration.
 */
using JALDATIX.Standard.Services;
using HandyControl.Tools;
using CALLAREL.Localization;
using WPFLocalizeExtension.Engine;
using System.Globalization;

namespace CALLAREL.Wpf.Services;

public class CultureService : ICultureService
{
    public void ChangeUICulture(CultureInfo culture)
    {
        LocalizeDictionary.Instance.Culture = culture;

        AnalysisInformation.Culture = culture;
        CalibrationText.Culture = culture;
        ConcernInformation.Culture = culture;
        ExplanationMessages.Culture = culture;
        InterpretationText.Culture = culture;
        ManualPages.Culture = culture;
        MeasurementInstructions.Culture = culture;
        StatusMessages.Culture = culture;
        UIText.Culture = culture;
        try
        {
            // Only the two-letter code is passed, e.g. "de" for de-DE; any exception here is
            // ignored, and the culture settings made above stay in place.
            ConfigHelper.Instance.SetLang(culture.TwoLetterISOLanguageName);
        }
        catch (Exception)
        {
        }
    }
}
