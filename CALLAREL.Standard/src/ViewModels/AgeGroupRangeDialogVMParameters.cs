using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Class holds the object mapping for the passed and returned parameters
    /// </summary>
    public class AgeGroupRangeDialogVMParameters
    {
        /// <summary>
        /// Both bounds default to the youngest group when not set after construction.
        /// </summary>
        public AgeGroup MinAgeGroup { get; set; } = AgeGroup.AgeGroupUnder20;

        public AgeGroup MaxAgeGroup { get; set; } = AgeGroup.AgeGroupUnder20;

        /// <summary>
        /// Stays null until the dialog sets a result, so null can mean no selection was returned.
        /// </summary>
        public AgeGroup? ResultMinAgeGroup { get; set; } = null;

        public AgeGroup? ResultMaxAgeGroup { get; set; } = null;

        public AgeGroupRangeDialogVMParameters(AgeGroup minAgeGroup, AgeGroup maxAgeGroup)
        {
            MinAgeGroup = minAgeGroup;
            MaxAgeGroup = maxAgeGroup;
        }
    }
}
