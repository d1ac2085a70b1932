/*
 * A WPF user control built on a notifier base class, exposing one bindable ShowBrand flag that
 * defaults to false, with its layout loaded from XAML.
 */
using System.Windows;

namespace CALLAREL.Wpf.Controls
{
	/// <summary>
	/// «ProductCard» Interaction logic
	/// </summary>
	public partial class ProductCardControl : JALDATIX.Wpf.UI.Controls.NotifierUserControl
	{
		public static readonly DependencyProperty ShowBrandProperty = DependencyProperty.Register("ShowBrand", typeof(bool), typeof(ProductCardControl), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// The wrapper goes through GetValue and SetValue so bindings and styles see the same
		/// value.
		/// </summary>
		public bool ShowBrand { get => (bool)GetValue(ShowBrandProperty); set => SetValue(ShowBrandProperty, value); }

		public ProductCardControl()
		{
			InitializeComponent();
		}

	}
}
