/*
 * Holds an ESubject and an optional AnalysisType, both set by the constructor and changeable
 * afterwards only from inside this assembly.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.ViewModels
{
    public class CustomerDataVMParameters
    {
        public ESubject Customer { get; internal set; }

        public AnalysisType? InitialAnalysisFilter { get; internal set; }

        /// <summary>
        /// The filter argument defaults to null, so callers may pass only the customer.
        /// </summary>
        public CustomerDataVMParameters(ESubject customer, AnalysisType? initialAnalysisFilter = null)
        {
            Customer = customer;
            InitialAnalysisFilter = initialAnalysisFilter;
        }
    }
}
