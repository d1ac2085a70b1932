/*
 * Elasticity take that spans the facial skin tour points. Its probe wrapper and devices are passed
 * to the base unchanged.
 */
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    /// <summary>
    /// Elasticity take of the facial skin tour: the elasticity take measured at each tour point.
    /// </summary>
    public class ElasticitySkinTypeAnalysisETakeViewModel : ElasticityFreeAnalysisETakeViewModel
    {
        /// <summary>
        /// Complete only when every tour point holds a value; a single empty point keeps the take
        /// incomplete.
        /// </summary>
        public override bool AnalysisComplete => AllMeasurePointsPopulated;

        /// <summary>
        /// All devices are optional and default to null.
        /// </summary>
        public ElasticitySkinTypeAnalysisETakeViewModel(ElasticityAnalysisETake eTake, AgeGroup ageGroup, CutoProbeWrapperBase wrapper = null, MDSDevice mdsDevice = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mdsDevice, mds3k)
        {
        }

        protected override void DefineDefaultMeasurePoints()
        {
            // Adds every point of the base class's facial tour list in one call.
            AddMeasurePoints(FacialSkinTourMeasurePoints);
        }
    }
}
