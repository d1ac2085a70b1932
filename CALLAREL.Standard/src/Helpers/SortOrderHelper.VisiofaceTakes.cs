using CALLAREL.Standard.ViewModels.Entities.Take;

namespace CALLAREL.Standard.Helpers
{
    public static partial class SortOrderHelper
    {
        /// <summary>
        /// Visioface takes in the order of their analysis type.
        /// </summary>
        public static int SortVisiofaceSkinAnalysisViewModelsOnType(VisiofaceSkinAnalysisETakeViewModelBase take) => (int)take.SkinAnalysisType;
    }
}
