using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// pH take of the facial skin tour: the pH take measured at each tour point.
    /// </summary>
    public class PhValueSkinTypeAnalysisETakeViewModel : PhValueFreeAnalysisETakeViewModel
    {
        public override bool AnalysisComplete => AllMeasurePointsPopulated;

        public PhValueSkinTypeAnalysisETakeViewModel(PhValueAnalysisETake eTake, AgeGroup ageGroup, PH905Wrapper wrapper = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
        }

        protected override void DefineDefaultMeasurePoints()
        {
            AddMeasurePoints(FacialSkinTourMeasurePoints);
        }
    }
}
