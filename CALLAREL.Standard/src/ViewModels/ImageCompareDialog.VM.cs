/*
 * Groups two image paths and an analysis type, all required by the constructor and still settable
 * afterwards.
 */
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.ViewModels
{
    public class ImageCompareDialogVMParameters
    {
        public string LeftImagePath { get; set; }
        public string RightImagePath { get; set; }
        public AnalysisType AnalysisType { get; set; }
        
        /// <summary>
        /// Arguments are stored as given, with no path checks.
        /// </summary>
        public ImageCompareDialogVMParameters(string leftImagePath, string rightImagePath, AnalysisType analysisType)
        {
            LeftImagePath = leftImagePath;
            RightImagePath = rightImagePath;
            AnalysisType = analysisType;
        }
    }
}
