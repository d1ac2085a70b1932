using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Redness take of the facial skin tour: the redness take measured at each tour point.
    /// </summary>
    public class RednessSkinTypeAnalysisETakeViewModel : RednessFreeAnalysisETakeViewModel
    {
        public override bool AnalysisComplete => AllMeasurePointsPopulated;

        public RednessSkinTypeAnalysisETakeViewModel(RednessAnalysisETake eTake, AgeGroup ageGroup, MX18Wrapper wrapper = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
        }

        protected override void DefineDefaultMeasurePoints()
        {
            AddMeasurePoints(FacialSkinTourMeasurePoints);
        }
    }
}
