namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;

using JALDATIX.Device.Camera;

/// <summary>
/// Sebufix analysis of the facial skin tour, measured on the forehead.
/// </summary>
public class SebufixSkinTypeAnalysisETakeViewModel : SebufixFreeAnalysisETakeViewModel
{
    public SebufixSkinTypeAnalysisETakeViewModel( SebufixAnalysisETake eTake, AgeGroup ageGroup, GenericCamera camera = null, Standard.Device.MDSDevice mdsDevice = null )
        : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Forehead );
}
