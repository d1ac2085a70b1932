namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;

using JALDATIX.Device.Camera;

/// <summary>
/// Porphyrin analysis of the facial skin tour, measured on the forehead.
/// </summary>
public class PorphyrinSkinTypeAnalysisETakeViewModel : PorphyrinFreeAnalysisETakeViewModel
{
    public PorphyrinSkinTypeAnalysisETakeViewModel( PorphyrinAnalysisETake eTake, AgeGroup ageGroup, GenericCamera camera = null )
        : base( eTake, ageGroup, camera )
    {
    }

    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.Forehead );
}
