/*
 * Specializes the sebum free-analysis view model for the facial skin tour. It seeds its points
 * from the shared tour list and treats the take as complete only once AllMeasurePointsPopulated
 * holds.
 */
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Sebum take of the facial skin tour: the sebum take measured at each tour point.
    /// </summary>
    public class SebumSkinTypeAnalysisETakeViewModel : SebumFreeAnalysisETakeViewModel
    {
        public override bool AnalysisComplete => AllMeasurePointsPopulated;

        /// <summary>
        /// The SM815 wrapper and the two device clients default to null and reach the base
        /// constructor unchanged.
        /// </summary>
        public SebumSkinTypeAnalysisETakeViewModel(SebumAnalysisETake eTake, AgeGroup ageGroup, SM815Wrapper wrapper = null, MDSDevice mdsDevice = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mdsDevice, mds3k)
        {
        }

        protected override void DefineDefaultMeasurePoints()
        {
            AddMeasurePoints(FacialSkinTourMeasurePoints);
        }
    }
}
