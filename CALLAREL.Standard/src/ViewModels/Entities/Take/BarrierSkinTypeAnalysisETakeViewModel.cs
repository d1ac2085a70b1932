using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Barrier (TEWL) take of the facial skin tour: the barrier take measured at each tour point.
    /// </summary>
    public class BarrierSkinTypeAnalysisETakeViewModel : BarrierFreeAnalysisETakeViewModel
    {
        public override bool AnalysisComplete => AllMeasurePointsPopulated;

        public BarrierSkinTypeAnalysisETakeViewModel(BarrierAnalysisETake eTake, AgeGroup ageGroup, TM300Wrapper tm300wrapper = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, tm300wrapper, mds3k)
        {
        }

        protected override void DefineDefaultMeasurePoints()
        {
            AddMeasurePoints(FacialSkinTourMeasurePoints);
        }
    }
}
