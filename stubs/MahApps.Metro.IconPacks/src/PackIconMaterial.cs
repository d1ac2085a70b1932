// Stand-in for MahApps.Metro.IconPacks: the Material icon control, its kinds and flip orientations.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/iconpacks", "MahApps.Metro.IconPacks")]

namespace MahApps.Metro.IconPacks
{
    /// <summary>The kinds the callers name; None means no icon.</summary>
    public enum PackIconMaterialKind
    {
        None,
        Image
    }

    public enum PackIconFlipOrientation
    {
        Normal
    }

    /// <summary>A plain control that holds the icon kind; it draws no glyph.</summary>
    public class PackIconMaterial : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(nameof(Kind), typeof(PackIconMaterialKind), typeof(PackIconMaterial), new FrameworkPropertyMetadata(PackIconMaterialKind.None));

        public static readonly DependencyProperty FlipProperty = DependencyProperty.Register(nameof(Flip), typeof(PackIconFlipOrientation), typeof(PackIconMaterial), new FrameworkPropertyMetadata(PackIconFlipOrientation.Normal));

        public PackIconMaterialKind Kind
        {
            get => (PackIconMaterialKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        public PackIconFlipOrientation Flip
        {
            get => (PackIconFlipOrientation)GetValue(FlipProperty);
            set => SetValue(FlipProperty, value);
        }
    }
}
