/*
 * Carries a customer and an analysis type together as one parameter object, filled by the
 * constructor and read-only outside its assembly.
 */
using CALLAREL.DataModel;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.ViewModels
{
    public class AnalysisHistoryVMParameters
    {
        ESubject _customer;

        AnalysisType _analysisType;

        public ESubject Customer
        {
            get { return _customer; }
            // Internal setters let only code in this assembly reassign values after construction.
            internal set { _customer = value; }
        }
        public AnalysisType AnalysisType
        {
            get { return _analysisType; }
            internal set { _analysisType = value; }
        }
        /// <summary>
        /// Neither argument is checked, so a null customer is stored as given.
        /// </summary>
        public AnalysisHistoryVMParameters(ESubject customer, AnalysisType analysisType)
        {
            Customer = customer;
            AnalysisType = analysisType;
        }
    }
}
