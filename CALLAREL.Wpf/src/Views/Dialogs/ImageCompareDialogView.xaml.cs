/*
 * Code-behind for an image comparison dialog that exposes image width and side-by-side width,
 * height and margin as properties on the window itself. Each setter raises PropertyChanged so that
 * anything bound to these values sees the change. When the window loads and its view model is an
 * ImageCompareDialogViewModel, the Loaded handler sets the image width.
 */
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.ViewModels;
using System.ComponentModel;
using System.Windows;

namespace CALLAREL.Wpf.Views.Dialogs;

public partial class ImageCompareDialogView : HandyMvxDialogWindow, INotifyPropertyChanged
{
	private double _ImageWidth;
	/// <summary>
	/// The setter raises PropertyChanged on every assignment, even when the value is unchanged. The
	/// other three properties follow the same pattern.
	/// </summary>
	public double ImageWidth
	{
		get => this._ImageWidth;
		set
		{
			this._ImageWidth = value;
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(ImageWidth)));
		}
	}

	private double _SideBySideImageComparisonWidth;
	public double SideBySideImageComparisonWidth
	{
		get => this._SideBySideImageComparisonWidth;
		set
		{
			this._SideBySideImageComparisonWidth = value;
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(SideBySideImageComparisonWidth)));
		}
	}

    private double _SideBySideImageComparisonHeight;
    public double SideBySideImageComparisonHeight
    {
        get => this._SideBySideImageComparisonHeight;
        set
        {
            this._SideBySideImageComparisonHeight = value;
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(SideBySideImageComparisonHeight)));
        }
    }

    private Thickness _SideBySideImageComparisonMargin;
    public Thickness SideBySideImageComparisonMargin
    {
        get => this._SideBySideImageComparisonMargin;
        set
        {
            this._SideBySideImageComparisonMargin = value;
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(SideBySideImageComparisonMargin)));
        }
    }

    /// <summary>
    /// This event is null until something subscribes, so each setter checks it before invoking it.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    public ImageCompareDialogView()
	{
		// The handler is attached before InitializeComponent, so it is already in place before the
		// window can load.
		this.Loaded += this.ImageCompareDialogView_Loaded;

		this.InitializeComponent();

	}

	private void ImageCompareDialogView_Loaded(object sender, RoutedEventArgs e)
	{
		// If the view model is any other type, ImageWidth keeps its default of 0.
		if(this.ViewModel is ImageCompareDialogViewModel vm)
		{
            // The marker, posture and pressure-map types (810 for pressure maps) are no AnalysisType members here: every type gets 1350.
            this.ImageWidth = 1350;
        }
	}
}
