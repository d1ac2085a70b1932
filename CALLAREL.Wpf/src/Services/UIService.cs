using JALDATIX.Wpf.UI.Extensions;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Services;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Color = System.Drawing.Color;

namespace CALLAREL.Wpf.Services
{
    /// <summary>
    /// Service for managing UI aspects such as colors and UI elements.
    /// </summary>
    public class UIService : IUIService
    {
		/// <summary>
		/// Each value is a percentage that is appended to the brush resource keys and scaled to a
		/// brush opacity.
		/// </summary>
		private readonly int[] _opacities = { 5, 10, 20, 30, 40, 50 }; // Sequence of opacity values

		/// <summary>
		/// Changes the UI theme color based on the provided base color.
		/// </summary>
		/// <param name="baseColor">The base color from which all colors are derived.</param>
		public void ChangeUIColor(Color baseColor)
        {
			ChangeUIColor(baseColor, null, null);
		}

		/// <summary>
		/// A null override falls back to a colour derived from the base colour with a factor of
		/// 0.1.
		/// </summary>
		private void ChangeUIColor(Color color, Color? nBtnBackgroundColor = null!, Color? nBtnFontMouseOverColor = null!)
        {
			// Convert theme colors to media colors
			var theme_shadeFont = color.ToMediaColor();
			var theme_tintFont = color.Tint(0.95f, true).ToMediaColor();

			// Optional colors for nBtn (normal buttons)
			var nBtnBackground = nBtnBackgroundColor != null ? nBtnBackgroundColor.Value.ToMediaColor() : color.Tint(0.1f, false).ToMediaColor();
			var nBtnFontMouseOver = nBtnFontMouseOverColor != null ? nBtnFontMouseOverColor.Value.ToMediaColor() : color.Shade(0.1f, false).ToMediaColor();

			// Update application resources with new colors
			Application.Current.Resources["lgt_nBtnFontType"] = nBtnBackground;
			// Replacing an application resource updates elements bound through DynamicResource.
			// StaticResource references keep the old value.
			Application.Current.Resources["lgt_nBtnFontMouseOverType"] = theme_shadeFont;
			Application.Current.Resources["lgt_nBtnBackgroundMouseOverType"] = nBtnFontMouseOver;

			Application.Current.Resources["drk_nBtnFontType"] = theme_shadeFont;
			Application.Current.Resources["drk_nBtnFontMouseOverType"] = theme_shadeFont;
			Application.Current.Resources["drk_nBtnFontSelectedType"] = theme_tintFont;
			Application.Current.Resources["drk_nBtnBackgroundSelectedType"] = nBtnBackground;
			Application.Current.Resources["drk_nBtnBackgroundSelectedBrushType"] = theme_shadeFont;
			Application.Current.Resources["lgt_nBtnBackgroundSelectedType"] = nBtnFontMouseOver;

			// New brushes are created on every call instead of changing existing ones.
			Application.Current.Resources["drk_nBtnFontMouseOverBrushType"] = new SolidColorBrush(theme_tintFont);
			Application.Current.Resources["lgt_nBtnFontMouseOverBrushType"] = new SolidColorBrush(nBtnBackground);
			Application.Current.Resources["drk_nBtnBackgroundMouseOverBrushType"] = new SolidColorBrush(theme_shadeFont);
			Application.Current.Resources["lgt_nBtnBackgroundSelectedBrushType"] = new SolidColorBrush(nBtnFontMouseOver);

			// Loop through opacity values
			foreach (var opacity in _opacities)
			{
				// For example, 20 yields the key drk_nBtnFontMouseOverBrushType20 with Opacity
				// 0.2.
				Application.Current.Resources[$"drk_nBtnFontMouseOverBrushType{opacity}"] = new SolidColorBrush(theme_tintFont) { Opacity = 0.01 * opacity };
				Application.Current.Resources[$"lgt_nBtnFontMouseOverBrushType{opacity}"] = new SolidColorBrush(nBtnBackground) { Opacity = 0.01 * opacity };
				Application.Current.Resources[$"drk_nBtnBackgroundMouseOverBrushType{opacity}"] = new SolidColorBrush(theme_shadeFont) { Opacity = 0.01 * opacity };
				Application.Current.Resources[$"lgt_nBtnBackgroundSelectedBrushType{opacity}"] = new SolidColorBrush(nBtnFontMouseOver) { Opacity = 0.01 * opacity };
			}
		}

        /// <summary>
        /// Changes the UI theme color based on the provided color code.
        /// </summary>
        /// <param name="colorCode">The HTML color code.</param>
        public void ChangeUIColor(string colorCode)
        {
			// The check uses Contains, ignoring case, so any code that includes this value gets
			// fixed button background and mouse-over colours instead of derived ones. A null
			// colorCode throws here.
			if (colorCode.Contains("#B79838", StringComparison.OrdinalIgnoreCase)) //Golddesign
			{
				ChangeUIColor(
					System.Drawing.ColorTranslator.FromHtml(colorCode),
					ColorTranslator.FromHtml("#c2c2c2"),
					ColorTranslator.FromHtml("#191919")
				);
			}
			else
			{
				// FromHtml throws for a string it cannot parse as a colour.
				ChangeUIColor(ColorTranslator.FromHtml(colorCode));
			}
		}

        /// <summary>
        /// Closes the application.
        /// </summary>
        public void CloseApplication()
        {
            // The main window closes first so its closing events run. Exit then ends the process
            // with code 0 even if other windows or threads remain.
            Application.Current.MainWindow.Close();
            Environment.Exit(0);
        }
    }
}
