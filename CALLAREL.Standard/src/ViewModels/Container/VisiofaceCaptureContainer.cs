using System;
using System.Collections.Generic;
using System.Linq;
using JALDATIX.Standard.Classes;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.Standard.ViewModels.Entities.Session;
using CALLAREL.Standard.ViewModels.Serializables.ROI;
using System.Drawing;
using System.Linq.Expressions;
using MvvmCross.Commands;

namespace CALLAREL.Standard.ViewModels.Container
{
    /// <summary>
    /// State of one facial capture angle: the image path and size, the ghost image, the skin
    /// preview point and the selectable ROIs. The selection properties are computed on demand and
    /// re-announced when any ROI's selection changes.
    /// </summary>
    public class VisiofaceCaptureContainer : Notifier
    {
        /// <summary>
        /// Represents the angle from which the viso image was captured
        /// </summary>
        #region CaptureAngle Property
        VisiofaceAngle _CaptureAngle;
        public VisiofaceAngle CaptureAngle
        {
            get { return _CaptureAngle; }
            internal set { SetProperty(ref _CaptureAngle, value); }
        }
        #endregion

        /// <summary>
        /// Represents the path of the captured image
        /// </summary>
        #region CapturedImagePath Property
        string _CapturedImagePath;
        public string CapturedImagePath
        {
            get { return _CapturedImagePath; }
            set
            {
                SetProperty(ref _CapturedImagePath, value);
            }
        }
        #endregion

        /// <summary>
        /// Represents the image ghost paths
        /// </summary>
        #region GhostImagePath Property
        private string _GhostImagePath;
        public string GhostImagePath
        {
            get { return _GhostImagePath; }
            set
            {
                SetProperty(ref _GhostImagePath, value);
            }
        }
        #endregion

        /// <summary>
        /// Represents the captured image dimensions
        /// </summary>
        #region CapturedImageResolution Property
        Size _CapturedImageResolution;
        public Size CapturedImageResolution
        {
            get { return _CapturedImageResolution; }
            set { SetProperty(ref _CapturedImageResolution, value); }
        }
        #endregion

        /// <summary>
        /// ROIs with records that represent ROIs within the Visioface capture
        /// </summary>
        #region Rois Property
        List<ROIPolygonViewModel> _Rois;
        public List<ROIPolygonViewModel> Rois
        {
            get { return _Rois; }
            internal set
            {
                // Handlers are detached from the old list before it is replaced. Otherwise the
                // discarded ROIs would keep raising selection notifications on this container.
                if (_Rois != null)
                {
                    foreach (var r in _Rois)
                        r.SelectedChanged -= Notify_Roi_SelectedChanged;
                }
                SetProperty(ref _Rois, value);

                // Only the new list gets handlers. Assigning null, as Reset does, leaves no ROI
                // attached.
                if (_Rois != null)
                {
                    foreach (var r in _Rois)
                        r.SelectedChanged += Notify_Roi_SelectedChanged;
                }
            }
        }
        #endregion

        /// <summary>
        /// The skin preview point
        /// </summary>
        #region SkinPreviewPoint Property
        PointF _SkinPreviewPoint;
        public PointF SkinPreviewPoint
        {
            get { return _SkinPreviewPoint; }
            set { SetProperty(ref _SkinPreviewPoint, value); }
        }
        #endregion

        /// <summary>
        /// Null while Rois is null, not an empty list.
        /// </summary>
        public List<ROIPolygon> SerializableRois
            => Rois?.Select(r => r.ROI).ToList();

        /// <summary>
        /// ROIs with records that represent ROIs that are selected
        /// </summary>
        public List<ROIPolygonViewModel> SelectedRois
            => Rois?.Where(r => r.IsSelected).ToList();

        /// <summary>
        /// The count of the ROIs that are currently selected
        /// </summary>
        public int? SelectedRoisCount => SelectedRois?.Count;

        #region IsPopulated Property
        /// <summary>
        /// Gets a boolean indicating whether the container is already populated with data or not
        /// </summary>
        public bool IsPopulated => CapturedImagePath != null;
        #endregion

        #region HasAnyRois Property
        /// <summary>
        /// Comparing with true turns a null Rois into false. SelectedRoisCount works the other way:
        /// it gives null, not 0, when Rois is null.
        /// </summary>
        public bool HasAnyRois => Rois?.Any() == true;
        #endregion

        #region IsAnyRoiSelected Property
        /// <summary>
        /// Also false when Rois is null. Builds a fresh filtered list on each read.
        /// </summary>
        public bool IsAnyRoiSelected
            => SelectedRois?.Any() == true;
        #endregion

        #region Ctor(s)
        /// <summary>
        /// Constructor for creating staged container ( not yet captured image )
        /// </summary>
        public VisiofaceCaptureContainer(VisiofaceAngle capturedAngle)
        {
            CaptureAngle = capturedAngle;
        }

        public VisiofaceCaptureContainer(
            VisiofaceAngle capturedAngle,
            string capturedImagePath,
            Size capturedImageResolution,
            List<ROIPolygon> rois,
            PointF skinPreviewPoint)
        {
            CaptureAngle = capturedAngle;
            CapturedImagePath = capturedImagePath;
            CapturedImageResolution = capturedImageResolution;
            SkinPreviewPoint = skinPreviewPoint;
            SetRois(rois);
        }
        #endregion

        /// <summary>
        /// Sets the rois IF not initialiezd
        /// </summary>
        public void SetRois(List<ROIPolygon> rois)
        {
            // Does nothing once any ROI is present. To replace ROIs, call Reset first. An empty
            // list is still replaced.
            if (Rois != null && Rois.Any())
                return;

            // A null rois argument throws here, because Select on null throws.
            normalize_and_set_rois(rois);
        }

        /// <summary>
        /// A new command object is created on every read of this property.
        /// </summary>
        public IMvxCommand ResetCommand => new MvxCommand(Reset);

        #region Methods
        /// <summary>
        /// Resets the container
        /// </summary>
        public void Reset()
        {
            // Clearing the path makes IsPopulated false. The resolution, ghost path and preview
            // point keep their old values.
            CapturedImagePath     = null;
            Rois                  = null;
        }
        #endregion

        /* Events */
        #region Notify_Roi_SelectedChanged(object sender, EventArgs e)
        void Notify_Roi_SelectedChanged(object sender, EventArgs e)
        {
            // SelectedRois and SelectedRoisCount are computed, not stored. Raising these events
            // makes bindings re-read them after a selection toggles.
            RaisePropertyChanged(() => SelectedRois);
            RaisePropertyChanged(() => SelectedRoisCount);
            RaisePropertyChanged(() => IsAnyRoiSelected);
        }
        #endregion

        void normalize_and_set_rois(List<ROIPolygon> rois)
        {
            // Each ROIPolygon is wrapped in a new view model. Going through the Rois setter
            // attaches the selection handlers.
            Rois = rois.Select(b => new ROIPolygonViewModel(b)).ToList();
        }
    }
}
