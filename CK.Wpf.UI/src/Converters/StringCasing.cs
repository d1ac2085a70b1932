namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Normal leaves the text as it is.
/// </summary>
public enum StringCasing
{
    Normal,
    Upper,
    Lower
}
