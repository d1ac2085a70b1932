namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;

using JALDATIX.Device.Camera;

/// <summary>
/// Pores analysis of the facial skin tour, measured on the cheeks.
/// </summary>
public class PoresSkinTypeAnalysisETakeViewModel : PoresFreeAnalysisETakeViewModel
{
    public PoresSkinTypeAnalysisETakeViewModel( PoresAnalysisETake eTake, AgeGroup ageGroup, GenericCamera camera = null, Standard.Device.MDSDevice mdsDevice = null )
        : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Cheeks );
}
