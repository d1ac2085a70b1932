/*
 * Turns an AnalysisType into a pack URI string for a label image in the application's resources,
 * for use in WPF image bindings. Three hydration types share one image. Unlisted types and values
 * that are not an AnalysisType give null.
 */
using System.Globalization;
using System.Windows.Data;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Wpf.Converters;

public sealed class AnalysisTypeToImageSourceConverter : IValueConverter
{
    public object? Convert(
        object? value,
        Type targetType,
        object? parameter,
        CultureInfo culture)
    {
        if (value is AnalysisType analysis)
        {
            string relativePath = "pack://application:,,,";
            string assemblyName = "/CALLAREL;component/Images/AnalysisLabel/{0}";

            string? path = analysis switch
            {
                AnalysisType.SkinHydration => "Hydration.png",
                AnalysisType.EpidermalHydration => "Hydration.png",
                AnalysisType.SkinSpot => "SkinSpot.png",
                AnalysisType.HandHydration => "Hydration.png",
                AnalysisType.SkinSensitivity => "SkinSensitive.png",
                AnalysisType.SebumLevel => "Sebum.png",
                _ => (string?)null
            };

            return path is not null 
                ? relativePath + string.Format(assemblyName, path)
                : null;
        }

        return null;
    }

    public object? ConvertBack(
        object? value,
        Type targetType,
        object? parameter,
        CultureInfo culture) =>
        throw new NotImplementedException();
}
