/*
 * Image button control that shows a bitmap loaded from a file path, falls back to a placeholder
 * path, and holds an icon kind and a command for its XAML. Setting ImagePath or
 * PlaceholderImagePath runs a static change callback that forwards to an instance method. That
 * method decides whether to load the file, load the placeholder, clear BitmapImage or leave it as
 * it is. BitmapImage is a plain notifying property, so bindings see each new image through change
 * notification. Both loaders read Height at the moment a path changes, and a later resize does not
 * reload the image.
 */
using JALDATIX.Wpf.UI.Controls;
using JALDATIX.Wpf.UI.Helpers;
using MahApps.Metro.IconPacks;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CALLAREL.Wpf.Controls;

public partial class FormImageButton : NotifierUserControl
{
    /// <summary>
    /// Defaults to the Image icon kind; no code in this class reads it.
    /// </summary>
    public static readonly DependencyProperty PackIconProperty = DependencyProperty.Register("PackIcon", typeof(PackIconMaterialKind), typeof(FormImageButton), new FrameworkPropertyMetadata(PackIconMaterialKind.Image));
    private BitmapImage _BitmapImage;
    /// <summary>
    /// Assigned only by the two path handlers; SetProperty raises the notification that lets
    /// bindings pick up each new image.
    /// </summary>
    public BitmapImage BitmapImage { get => _BitmapImage; set => SetProperty(ref _BitmapImage, value); }
    public PackIconMaterialKind PackIcon { get => (PackIconMaterialKind)GetValue(PackIconProperty); set => SetValue(PackIconProperty, value); }

    public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register("ImagePath", typeof(string), typeof(FormImageButton), new FrameworkPropertyMetadata(null, ImagePathPropertyChanged));
    public string ImagePath { get => (string)GetValue(ImagePathProperty); set => SetValue(ImagePathProperty, value); }

    public static readonly DependencyProperty PlaceholderImagePathProperty = DependencyProperty.Register("PlaceholderImagePath", typeof(string), typeof(FormImageButton), new FrameworkPropertyMetadata(null, PlaceholderImagePathPropertyChanged));
    public string PlaceholderImagePath { get => (string)GetValue(PlaceholderImagePathProperty); set => SetValue(PlaceholderImagePathProperty, value); }

    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(FormImageButton), new FrameworkPropertyMetadata());
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

    public FormImageButton()
    {
        InitializeComponent();
    }

    #region Image
    /// <summary>
    /// Change the image
    /// </summary>
    private static void ImagePathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The callback is static, so the sender is cast back to the control before the instance
        // logic runs; any other type is ignored.
        if (d is FormImageButton control) control.OnImagePathChanged();
    }

    private static void PlaceholderImagePathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FormImageButton control) control.OnPlaceholderImagePathChanged();
    }

    private void OnImagePathChanged()
    {
        // A path to a missing file is handled like null: if a placeholder path is set, the current
        // BitmapImage is kept, otherwise it is cleared.
        if (ImagePath != null && File.Exists(ImagePath))
        {
            // The path is made absolute so a relative path that File.Exists accepts also loads;
            // Height is truncated, so 48.7 is passed as 48.
            BitmapImage = BitmapImageHelper.BitmapImageFromUri(new Uri(Path.GetFullPath(ImagePath), UriKind.Absolute), (int)Height, true);
        }
        else if (PlaceholderImagePath == null)
        {
            BitmapImage = null;
        }
    }

    private void OnPlaceholderImagePathChanged()
    {
        // The placeholder is loaded only while ImagePath is null; a non-null ImagePath, even to a
        // missing file, leaves the image unchanged.
        if (PlaceholderImagePath != null && ImagePath == null)
        {
            // The placeholder must be an absolute URI string, because UriKind.Absolute rejects a
            // relative one with an exception; there is no File.Exists check here.
            BitmapImage = BitmapImageHelper.BitmapImageFromUri(new Uri(PlaceholderImagePath, UriKind.Absolute), (int)Height, true);
        }
        else if (ImagePath == null)
        {
            // Clearing the placeholder while ImagePath is null removes the shown image.
            BitmapImage = null;
        }
    }
    #endregion
}
