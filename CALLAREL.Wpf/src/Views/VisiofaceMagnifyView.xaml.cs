using MvvmCross.Platforms.Wpf.Views;
using CALLAREL.Standard.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CALLAREL.Wpf.Views
{
    /// <summary>
    /// Represents the visioface magnification view
    /// </summary>
    public partial class VisiofaceMagnifyView : MvxWpfView, INotifyPropertyChanged
    {
        #region Fields and properties

        /// <summary>
        /// Stored and announced only; nothing in this view reads the compare mode back.
        /// </summary>
        private VisiofaceMagnifyCompareMode _SelectedCompareMode;
        /// <summary>
        /// Gets or sets the selected compare mode.
        /// </summary>
        /// <value>
        /// The selected compare mode.
        /// </value>
        public VisiofaceMagnifyCompareMode SelectedCompareMode
        {
            get => _SelectedCompareMode;
            set
            {
                _SelectedCompareMode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedCompareMode)));
            }
        }

        private VisiofaceMagnifyOverlayMode _SelectedOverlayMode;
        /// <summary>
        /// Gets or sets the selected overlay mode.
        /// </summary>
        /// <value>
        /// The selected overlay mode.
        /// </value>
        public VisiofaceMagnifyOverlayMode SelectedOverlayMode
        {
            get => _SelectedOverlayMode;
            set
            {
                _SelectedOverlayMode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedOverlayMode)));
            }
        }

        private VisiofaceMagnifyImageType _SelectedImageTypeLeft;
        /// <summary>
        /// Gets or sets the type of the selected image on the left side.
        /// </summary>
        /// <value>
        /// The type of the selected image on the left side.
        /// </value>
        public VisiofaceMagnifyImageType SelectedImageTypeLeft
        {
            get => _SelectedImageTypeLeft;
            set
            {
                _SelectedImageTypeLeft = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedImageTypeLeft)));
                // Setting a side also recomputes its path, so the path follows the type without a
                // separate binding. The change is announced first, even when the value is
                // unchanged.
                HandleSelectedImageTypeLeftChanged();
            }
        }

        private VisiofaceMagnifyImageType _SelectedImageTypeRight;
        /// <summary>
        /// Gets or sets the type of the selected image on the right side.
        /// </summary>
        /// <value>
        /// The type of the selected image on the right side.
        /// </value>
        public VisiofaceMagnifyImageType SelectedImageTypeRight
        {
            get => _SelectedImageTypeRight;
            set
            {
                _SelectedImageTypeRight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedImageTypeRight)));
                // As on the left side, changing the type recomputes CurrentImagePathRight from the
                // current take.
                HandleSelectedImageTypeRightChanged();
            }
        }

        /// <summary>
        /// Stored and announced only; no path is derived from the all-mode type here.
        /// </summary>
        private VisiofaceMagnifyImageType _SelectedImageTypeAll;
        /// <summary>
        /// Gets or sets the type of the selected image for all mode.
        /// </summary>
        /// <value>
        /// The type of the selected image for all mode.
        /// </value>
        public VisiofaceMagnifyImageType SelectedImageTypeAll
        {
            get => _SelectedImageTypeAll;
            set
            {
                _SelectedImageTypeAll = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedImageTypeAll)));
            }
        }

        /// <summary>
        /// Width, height and margin are only stored and announced; nothing here computes them.
        /// </summary>
        private double _SideBySideImageComparisonWidth;
        /// <summary>
        /// Gets or sets the width of the side by side image comparison.
        /// </summary>
        /// <value>
        /// The width of the side by side image comparison.
        /// </value>
        public double SideBySideImageComparisonWidth
        {
            get => _SideBySideImageComparisonWidth;
            set
            {
                _SideBySideImageComparisonWidth = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SideBySideImageComparisonWidth)));
            }
        }

        private double _SideBySideImageComparisonHeight;
        /// <summary>
        /// Gets or sets the height of the side by side image comparison.
        /// </summary>
        /// <value>
        /// The height of the side by side image comparison.
        /// </value>
        public double SideBySideImageComparisonHeight
        {
            get => _SideBySideImageComparisonHeight;
            set
            {
                _SideBySideImageComparisonHeight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SideBySideImageComparisonHeight)));
            }
        }

        private Thickness _SideBySideImageComparisonMargin;
        /// <summary>
        /// Gets or sets the margin of the side by side image comparison.
        /// </summary>
        /// <value>
        /// The margin of the side by side image comparison.
        /// </value>
        public Thickness SideBySideImageComparisonMargin
        {
            get => _SideBySideImageComparisonMargin;
            set
            {
                _SideBySideImageComparisonMargin = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SideBySideImageComparisonMargin)));
            }
        }

        private string _CurrentImagePathLeft;
        /// <summary>
        /// Gets or sets the current image path for the left side.
        /// </summary>
        /// <value>
        /// The current image path for the left side.
        /// </value>
        public string CurrentImagePathLeft
        {
            get => _CurrentImagePathLeft;
            set
            {
                _CurrentImagePathLeft = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentImagePathLeft)));
            }
        }

        private string _CurrentImagePathRight;
        /// <summary>
        /// Gets or sets the current image path for the right side.
        /// </summary>
        /// <value>
        /// The current image path for the right side.
        /// </value>
        public string CurrentImagePathRight
        {
            get => _CurrentImagePathRight;
            set
            {
                _CurrentImagePathRight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentImagePathRight)));
            }
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VisiofaceMagnifyView"/> class.
        /// </summary>
        public VisiofaceMagnifyView()
        {
            // Set before InitializeComponent, when no binding listens yet, so this only seeds the
            // value the markup reads at load.
            SelectedOverlayMode = VisiofaceMagnifyOverlayMode.Horizontal;

            // Loaded and Unloaded are paired: each load subscribes to the view model and each
            // unload detaches, so reloading the view never stacks handlers.
            Loaded += VisiofaceMagnifyView_Loaded;
            Unloaded += VisiofaceMagnifyView_Unloaded;

            InitializeComponent();
        }

        #endregion

        #region Window events

        private void VisiofaceMagnifyView_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults are reapplied on every load, so returning to this view resets the sides to
            // raw and redness. Each setter tries to set a path now; with no view model or no take
            // yet, the paths stay as they are until MagnifyImagesChanged.
            SelectedImageTypeLeft = VisiofaceMagnifyImageType.Raw;
            SelectedImageTypeRight = VisiofaceMagnifyImageType.Redness;

            // Subscribed after the defaults, so paths for a take that arrives later come from this
            // event.
            if (ViewModel is VisiofaceMagnifyViewModel viewmodel)
            {
                // when the used images changed event is raised, handle the changes
                viewmodel.MagnifyImagesChanged += Viewmodel_MagnifyImagesChanged;
            }
        }

        private void VisiofaceMagnifyView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel is VisiofaceMagnifyViewModel viewmodel)
            {
                // Detaching keeps the view model from calling into an unloaded view and avoids a
                // second handler on the next load.
                viewmodel.MagnifyImagesChanged -= Viewmodel_MagnifyImagesChanged;
            }
        }

        #endregion

        #region Logic

        /// <summary>
        /// The images changed, so both sides are recomputed with their current image types.
        /// </summary>
        private void Viewmodel_MagnifyImagesChanged(object sender, EventArgs e)
        {
            HandleSelectedImageTypeLeftChanged();
            HandleSelectedImageTypeRightChanged();
        }

        /// <summary>
        /// Maps the left image type to a path of the current take. With no take, or an image type
        /// outside these three, the previous path is kept.
        /// </summary>
        private void HandleSelectedImageTypeLeftChanged()
        {
            if (ViewModel is VisiofaceMagnifyViewModel viewmodel)
            {
                if (viewmodel.CurrentTake == null) return;

                switch (SelectedImageTypeLeft)
                {
                    case VisiofaceMagnifyImageType.Raw:
                        // raw image
                        CurrentImagePathLeft = viewmodel.CurrentTake.RawImagePath;
                        break;
                    case VisiofaceMagnifyImageType.UV:
                        // uv image
                        CurrentImagePathLeft = viewmodel.CurrentTake.UvImagePath;
                        break;
                    case VisiofaceMagnifyImageType.Redness:
                        // redness image
                        CurrentImagePathLeft = viewmodel.CurrentTake.RednessImagePath;
                        break;
                }
            }
        }

        /// <summary>
        /// Mirror of the left-side mapping for the right viewer.
        /// </summary>
        private void HandleSelectedImageTypeRightChanged()
        {
            if (ViewModel is VisiofaceMagnifyViewModel viewmodel)
            {
                if (viewmodel.CurrentTake == null) return;

                switch (SelectedImageTypeRight)
                {
                    case VisiofaceMagnifyImageType.Raw:
                        // raw image
                        CurrentImagePathRight = viewmodel.CurrentTake.RawImagePath;
                        break;
                    case VisiofaceMagnifyImageType.UV:
                        // uv image
                        CurrentImagePathRight = viewmodel.CurrentTake.UvImagePath;
                        break;
                    case VisiofaceMagnifyImageType.Redness:
                        // redness image
                        CurrentImagePathRight = viewmodel.CurrentTake.RednessImagePath;
                        break;
                }
            }
        }

        #endregion

        #region Event handler

        /// <summary>
        /// Any selection change refreshes both sides from current state; the recompute only sets
        /// the two paths, so running it twice is harmless.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleSelectedImageTypeLeftChanged();
            HandleSelectedImageTypeRightChanged();
        }

        #endregion
    }
}
