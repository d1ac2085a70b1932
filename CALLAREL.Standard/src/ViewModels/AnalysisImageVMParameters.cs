/*
 * Carries a customer and an analysis type together; code outside this assembly can read them but
 * not reassign them.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.ViewModels;

public class AnalysisImageVMParameters
{
    public ESubject Customer { get; internal set; }
    public AnalysisType AnalysisType { get; internal set; }

    public AnalysisImageVMParameters( ESubject customer, AnalysisType analysisType )
    {
        // Arguments are stored unchecked, so a null customer is kept as given.
        Customer = customer;
        AnalysisType = analysisType;
    }
}
