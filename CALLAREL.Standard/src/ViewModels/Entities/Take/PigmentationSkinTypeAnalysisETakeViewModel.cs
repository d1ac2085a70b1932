/*
 * Specializes the pigmentation free-analysis view model for the facial skin tour. Points are
 * seeded from the shared tour list, and the take is complete only when AllMeasurePointsPopulated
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
    /// Pigmentation take of the facial skin tour: the pigmentation take measured at each tour point.
    /// </summary>
    public class PigmentationSkinTypeAnalysisETakeViewModel : PigmentationFreeAnalysisETakeViewModel
    {
        public override bool AnalysisComplete => AllMeasurePointsPopulated;

        public PigmentationSkinTypeAnalysisETakeViewModel(PigmentationAnalysisETake eTake, AgeGroup ageGroup, MX18Wrapper wrapper = null, MDSDevice mdsDevice = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mdsDevice, mds3k)
        {
        }

        /// <summary>
        /// Uses the same tour list as the moisture, pH, redness, sebum and microcirculation takes,
        /// so these takes cover the same locations.
        /// </summary>
        protected override void DefineDefaultMeasurePoints()
        {
            AddMeasurePoints(FacialSkinTourMeasurePoints);
        }
    }
}
