/*
 * Converts a bound SkinConcern into its localized interpretation, either as one string or, when
 * AsList is set, as a list of strings. A string converter parameter of "upper" or "lower",
 * compared case-insensitively, changes the case of the result. Any other parameter, or none,
 * leaves the text as the localization helper returns it. Input that is not a SkinConcern yields
 * null.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Helpers;

#endregion

namespace CALLAREL.Wpf.Converters;

public sealed class SkinConcernToInterpretationStringConverter : System.Windows.Data.IValueConverter
{
	private bool _asList;
    
	#region Properties & Indexers

	/// <summary>
	/// When true, Convert returns a List of strings instead of a single string.
	/// </summary>
	public bool AsList
	{
		get => _asList;
		set => _asList = value;
	}

	#endregion
    
	#region Interface Implementations

	#region IValueConverter

	public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
	{
		if (value is SkinConcern skinConcern)
		{
			if (AsList)
			{
				// as list
				List<string> interpretations = LocalizationHelper.SkinConcernToInterpretationStringListLocalization(skinConcern);

				if (parameter is string textCase)
				{
					if (textCase.ToLower().Equals("upper"))
					{
						// Builds a new list with each entry upper-cased, leaving the helper's list
						// unchanged.
						return interpretations.Select(i => i.ToUpper()).ToList();
					}
					
					if (textCase.ToLower().Equals("lower"))
					{
						return interpretations.Select(i => i.ToLower()).ToList();
					}
				}
				
				return interpretations;
			}
			else
			{
				// as string
				string interpretation = LocalizationHelper.SkinConcernToInterpretationLocalization(skinConcern);
				// Same parameter handling as the list branch, applied to the single string.
				if (parameter is string textCase)
				{
					if (textCase.ToLower().Equals("upper"))
					{
						return interpretation.ToUpper();
					}
					else if (textCase.ToLower().Equals("lower"))
					{
						return interpretation.ToLower();
					}
				}
				
				return interpretation;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Only one-way binding is supported; this always throws.
	/// </summary>
	public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
	{
		throw new NotImplementedException();
	}

	#endregion

	#endregion
}
