/*
 * Binds a rectangular region with no behaviour beyond the base's.
 */
using CALLAREL.DataModel.Serializables.ROI;

namespace CALLAREL.Standard.ViewModels.Serializables.ROI;

public class ROIRectangleViewModel : ROIViewModelBase<ROIRectangle>
{
    public ROIRectangleViewModel(ROIRectangle roi) : base(roi)
    {
    }
}
