/*
 * Turns skin analysis types and skin concerns into localized text for the converters, and provides
 * the unit suffixes of the chart axes. Information texts for analysis types come from a fixed
 * switch. Measurement instructions and concern texts are looked up by building a resource key from
 * the enum name. A missing key gives an empty string instead of null.
 */
using System.Globalization;
using System.Resources;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;

namespace CALLAREL.Wpf
{
    /// <summary>
    /// The localized texts the converters show for analysis types and skin concerns, and the unit
    /// suffixes of the chart axes.
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Numbers on the chart axes are written the same in every language.
        /// </summary>
        public static CultureInfo BackendLanguageCultureInfo => CultureInfo.InvariantCulture;

        /// <summary>
        /// These two come from the UIText resources and so follow the UI language. The area and
        /// volume suffixes below are fixed, and their leading space lets them be appended straight
        /// to a label.
        /// </summary>
        public static string UnitsPercent => UIText.Unit_Percent;
        public static string UnitsDegreeCelsius => UIText.Unit_Degree;
        public const string UnitsSquareMillimeters = " [mm²]";
        public const string UnitsCubicMillimeters = " [mm³]";

        /// <summary>
        /// Several types share one text: Sebufix uses the sebum text, Microcirculation the
        /// temperature text, and Scaliness the desquamation text. Any type not listed gives an
        /// empty string.
        /// </summary>
        public static string FacialSkinTypeAnalysisTypeToInformationLocalization(SkinAnalysisType type) => type switch
        {
            SkinAnalysisType.Moisture => AnalysisInformation.Text_MoistureAnalysisInformation,
            SkinAnalysisType.Barrier => AnalysisInformation.Text_BarrierAnalysisInformation,
            SkinAnalysisType.Sebum or SkinAnalysisType.Sebufix => AnalysisInformation.Text_SebumAnalysisInformation,
            SkinAnalysisType.Elasticity => AnalysisInformation.Text_ElasticityAnalysisInformation,
            SkinAnalysisType.Redness => AnalysisInformation.Text_RednessAnalysisInformation,
            SkinAnalysisType.Pigmentation => AnalysisInformation.Text_PigmentationAnalysisInformation,
            SkinAnalysisType.Temperature or SkinAnalysisType.Microcirculation => AnalysisInformation.Text_TemperatureAnalysisInformation,
            SkinAnalysisType.PhValue => AnalysisInformation.Text_PhAnalysisInformation,
            SkinAnalysisType.Pores => AnalysisInformation.Text_PoresAnalysisInformation,
            SkinAnalysisType.Complexion => AnalysisInformation.Text_ComplexionAnalysisInformation,
            SkinAnalysisType.Spots => AnalysisInformation.Text_SpotsAnalysisInformation,
            SkinAnalysisType.Wrinkles => AnalysisInformation.Text_WrinklesAnalysisInformation,
            SkinAnalysisType.CrowsFeet => AnalysisInformation.Text_CrowsFeetAnalysisInformation,
            SkinAnalysisType.Scaliness => AnalysisInformation.Text_DesquamationAnalysisInformation,
            SkinAnalysisType.FreeImageCapture => AnalysisInformation.Text_FreeImageInformation,
            SkinAnalysisType.Porphyrin => AnalysisInformation.Text_PorphyrinAnalysisInformation,
            _ => string.Empty
        };

        /// <summary>
        /// MeasurementInstructions' Text_{type}MeasurementInstruction; empty until it is translated.
        /// </summary>
        public static string FacialSkinTypeAnalysisTypeToMeasurementInstructionLocalization(SkinAnalysisType type)
            => Text(MeasurementInstructions.ResourceManager, MeasurementInstructions.Culture, $"Text_{type}MeasurementInstruction");

        /// <summary>
        /// ConcernInformation's Text_{concern}Information; empty until it is translated.
        /// </summary>
        public static string SkinConcernToInformationLocalization(SkinConcern concern)
            => Text(ConcernInformation.ResourceManager, ConcernInformation.Culture, $"Text_{concern}Information");

        /// <summary>
        /// ConcernInformation's Text_{concern}Interpretation, one interpretation a line.
        /// </summary>
        public static string SkinConcernToInterpretationLocalization(SkinConcern concern)
            => Text(ConcernInformation.ResourceManager, ConcernInformation.Culture, $"Text_{concern}Interpretation");

        /// <summary>
        /// Splits on '\n' and then trims, which also drops a '\r' from Windows line ends. Empty
        /// entries are removed before trimming, so a line of only spaces stays as an empty string.
        /// For example "a\r\n  \nb" gives "a", "" and "b".
        /// </summary>
        public static List<string> SkinConcernToInterpretationStringListLocalization(SkinConcern concern)
            => SkinConcernToInterpretationLocalization(concern).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.Trim()).ToList();

        /// <summary>
        /// ResourceManager.GetString returns null for a missing key, and this turns it into an
        /// empty string. A null culture means the current UI culture.
        /// </summary>
        private static string Text(ResourceManager resources, CultureInfo culture, string key)
            => resources.GetString(key, culture) ?? string.Empty;
    }
}
