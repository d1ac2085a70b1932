using CALLAREL.Standard.ViewModels.Entities.Take;

namespace CALLAREL.Standard.Helpers
{
    public static partial class SortOrderHelper
    {
        /// <summary>
        /// Facial skin tour takes in the order of their analysis type (probes first, then cameras).
        /// </summary>
        public static int SortSkinTypeAnalysisViewModelsOnType(SkinAnalysisETakeViewModelBase take) => (int)take.SkinAnalysisType;
    }
}
