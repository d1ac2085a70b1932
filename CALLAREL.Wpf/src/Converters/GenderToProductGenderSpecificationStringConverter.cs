using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace CALLAREL.Wpf.Converters
{
    /// <summary>
    /// Converts a <see cref="Gender"/> value to a "female" "male" or "united" string
    /// </summary>
    public sealed class GenderToProductGenderSpecificationStringConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets whether the short text is returned instead of the "for somebody" format
        /// </summary>
        public bool IsShort { get; set; }

        #region IValueConverter Members

        /// <summary>
        /// Converts a <see cref="Gender"/> value to the corresponding string.
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="targetType">The target Type</param>
        /// <param name="parameter">"Uppercase" or "Lowercase" are supported</param>
        /// <param name="culture">The culture</param>
        /// <returns>The string</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Gender gender)
            {
                // Unset and any undefined enum value both fall back to the combined label.
                string label = gender switch {
                    Gender.Male => UIText.Label_ProductHim,
                    Gender.Female => UIText.Label_ProductHer,
                    Gender.Undefined => UIText.Label_ProductHerHim,
                    _ => UIText.Label_ProductHerHim
                };
                if (!IsShort)
                {
                    // The label fills the {0} placeholder of the longer "for somebody" wording.
                    label = string.Format(UIText.FormatLabel_ForSomebody, label);
                }
                // Check parameter
                if (parameter is string stringParameter)
                {
                    // Substring match ignoring case, checked before "Lowercase", so a parameter
                    // naming both gives upper case.
                    if (stringParameter.Contains("Uppercase", StringComparison.OrdinalIgnoreCase))
                    {
                        // ToUpper and ToLower use the current culture, not the culture argument.
                        return label.ToUpper();
                    }
                    if (stringParameter.Contains("Lowercase", StringComparison.OrdinalIgnoreCase))
                    {
                        return label.ToLower();
                    }
                }
                return label;
            }
            // Null and any non-Gender value give null.
            return null;
        }

        /// <summary>
        /// This method is not implemented.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so bindings must stay one-way.
            throw new NotImplementedException();
        }

        #endregion
    }
}
