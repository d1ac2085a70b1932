using System;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Wpf.Converters;

/// <summary>
/// Converts a <see cref="SkinConcern"/> value to its localized informational string representation.
/// </summary>
public sealed class SkinConcernToInformationConverter : System.Windows.Data.IValueConverter
{
	#region Methods

	/// <summary>
	/// Converts a <see cref="SkinConcern"/> value to its localized informational string.
	/// </summary>
	/// <param name="value">The <see cref="SkinConcern"/> value to convert.</param>
	/// <param name="targetType">The target type (not used).</param>
	/// <param name="parameter">
	/// Conversion options.
	/// Possible values:<br/>
	/// • "<c>upper</c>"<br/>
	///   Returns the informational string in all upper case.<br/>
	/// • "<c>lower</c>"<br/>
	///   Returns the informational string in all lower case.<br/><br/>
	///
	/// If no matching parameter is provided, the string is returned as it comes from the localization.
	/// </param>
	/// <param name="culture">The culture information (not used).</param>
	/// <returns>The localized informational string, or <see langword="null"/> if the conversion is not applicable.</returns>
	public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
	{
		// Input that is not a SkinConcern yields null.
		if (value is SkinConcern skinConcern)
		{
			string info = LocalizationHelper.SkinConcernToInformationLocalization(skinConcern);

			// The parameter is matched case-insensitively. A non-string parameter or any other
			// text returns the localized text unchanged.
			if (parameter is string textCase)
			{
				// ToLower and ToUpper use the thread's current culture, not the culture argument,
				// both for matching and for the returned text.
				if (textCase.ToLower().Equals("upper"))
				{
					return info.ToUpper();
				}
				
				if (textCase.ToLower().Equals("lower"))
				{
					return info.ToLower();
				}
			}

			return info;
		}
		
		return null;
	}

	/// <summary>
	/// Converts a <see cref="SkinConcern"/> value back to its informational string representation.
	/// </summary>
	/// <param name="value">The value to convert back.</param>
	/// <param name="targetType">The target type (not used).</param>
	/// <param name="parameter">The converter parameter (not used).</param>
	/// <param name="culture">The culture information (not used).</param>
	/// <returns>Not implemented and will throw an exception if invoked.</returns>
	/// <exception cref="NotImplementedException">Always thrown when this method is called.</exception>
	public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
	{
		throw new NotImplementedException();
	}

	#endregion
}
