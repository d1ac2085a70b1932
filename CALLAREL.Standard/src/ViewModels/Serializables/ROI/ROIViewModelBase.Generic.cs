/*
 * Gives ROI view models a typed view of the ROI they wrap.
 */
using CALLAREL.DataModel.Serializables.ROI;

namespace CALLAREL.Standard.ViewModels.Serializables.ROI
{
    public abstract class ROIViewModelBase<TRoi> : ROIViewModelBase
        where TRoi : ROIBase, new()
    {
        /// <summary>
        /// The direct cast throws InvalidCastException if the base's ROI is not a TRoi.
        /// </summary>
        public new TRoi ROI => (TRoi)base.ROI;

        public ROIViewModelBase(TRoi roi) : base(roi)
        {
        }
    }
}
