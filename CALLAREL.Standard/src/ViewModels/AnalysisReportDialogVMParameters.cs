/*
 * Bundles an analysis type, a session and a customer into one object; the constructor sets all
 * three, and each property stays settable afterwards.
 */
using CALLAREL.Localization;
using JALDATIX.Standard;
using CALLAREL.DataModel;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Services;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.ViewModels
{
    public class AnalysisReportDialogVMParameters
    {
        public AnalysisType AnalysisType { get; set; }
        public ESession Session { get; set; }
        public ESubject Customer { get; set; }

        /// <summary>
        /// No argument is checked, so a null session or customer is stored as given.
        /// </summary>
        public AnalysisReportDialogVMParameters(AnalysisType analysisType, ESession session, ESubject customer)
        {
            AnalysisType = analysisType;
            Session = session;
            Customer = customer;
        }
    }
}
