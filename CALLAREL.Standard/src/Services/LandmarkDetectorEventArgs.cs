using System.Collections.Generic;
using System.Drawing;
using JALDATIX.Standard.Extensions;
using CALLAREL.DataModel.Serializables.ROI;

namespace CALLAREL.Standard.Services
{
    /// <summary>
    /// Event Args for Landmark Detector Events
    /// </summary>
    public class LandmarkDetectorEventArgs
    {
        List<ROIPolygon> _rois;

        /// <summary>
        /// List of rois with all skin landmarks
        /// </summary>
        public List<ROIPolygon> Rois
        {
            get { return _rois; }
            // The internal setter can swap in a list that is not a copy.
            internal set { _rois = value;}
        }

     

        private PointF cog;

        /// <summary>
        /// Center of Gravity of all Polygons
        /// </summary>
        public PointF SkinPreviewPoint
        {
            // Returned as passed to the constructor, not computed from the copied ROIs.
            get { return cog; }
            internal set { cog = value; }
        }

        public LandmarkDetectorEventArgs(List<ROIPolygon> rois,PointF skinPreviewPoint)
        {
            // Each ROI is copied one by one into a new list, so listeners never share the caller's
            // list or ROI objects. A null rois argument throws at the loop.
            var deepRois = new List<ROIPolygon>();

            // Saving a copy of the current ROI's to send with the event
            // These ROI's will be changed directly after this event
            // This is needed for a live detection for the Skin-Diagnosis point around which is cropped to show a preview
            foreach (var o in rois)
            {
                deepRois.Add(o.DeepCopy());
            }
            Rois = deepRois;

            SkinPreviewPoint = skinPreviewPoint;
        }     
    }
}
