/*
 * Specializes the temperature free-analysis view model for the facial skin tour. It fixes the
 * analysis type to Microcirculation, seeds its points from the shared tour list, and counts the
 * take as complete only once AllMeasurePointsPopulated holds.
 */
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Microcirculation take of the facial skin tour: skin temperature from the ST500 at each tour point.
    /// </summary>
    public class MicrocirculationSkinTypeAnalysisETakeViewModel : TemperatureFreeAnalysisETakeViewModel
    {
        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Microcirculation;

        public override bool AnalysisComplete => AllMeasurePointsPopulated;

        /// <summary>
        /// The probe wrapper and device client default to null and are passed to the base
        /// unchanged.
        /// </summary>
        public MicrocirculationSkinTypeAnalysisETakeViewModel(MicrocirculationAnalysisETake eTake, AgeGroup ageGroup, ST500Wrapper wrapper = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
        }

        protected override void DefineDefaultMeasurePoints()
        {
            AddMeasurePoints(FacialSkinTourMeasurePoints);
        }
    }
}
