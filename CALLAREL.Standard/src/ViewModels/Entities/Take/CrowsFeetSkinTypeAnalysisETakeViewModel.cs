/*
 * Reuses the wrinkles analysis and its image handling. It changes only the reported analysis type,
 * the single default eye-region point and the interpretation given to each new measure point, so
 * crow's feet are rated on their own scale.
 */
namespace CALLAREL.Standard.ViewModels.Entities.Take;

using DataModel.Entities;
using DataModel.Definitions.Enums;
using DataModel.Serializables.MeasurePoint;
using Helpers;

using JALDATIX.Device.Camera;

/// <summary>
/// Crow's feet analysis of the facial skin tour: the wrinkles analysis on the eye region, rated as
/// crow's feet.
/// </summary>
public class CrowsFeetSkinTypeAnalysisETakeViewModel : WrinklesFreeAnalysisETakeViewModel
{
    /// <summary>
    /// CreateMeasurePoint passes this type into every new point.
    /// </summary>
    public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.CrowsFeet;

    public CrowsFeetSkinTypeAnalysisETakeViewModel( CrowsFeetAnalysisETake eTake, AgeGroup ageGroup, GenericCamera camera = null, Standard.Device.MDSDevice mdsDevice = null )
        : base( eTake, ageGroup, camera, mdsDevice )
    {
    }

    /// <summary>
    /// Only the eye region is added by default.
    /// </summary>
    protected override void DefineDefaultMeasurePoints() => AddMeasurePoint( PhysicalMeasurePoint.EyeRegion );

    protected override IImageMeasurePoint CreateMeasurePoint( AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null )
    {
        // Uses the crow's feet interpretation rather than the wrinkles one, chosen per age group
        // and physical point.
        var interpretation = InterpretationsHelper.GetInterpretation( InterpretationCategory.Camera, SkinTypeInterpretation.CrowsFeet, ageGroup, physicalMeasurePoint );
        return new SingleValueImageMeasurePoint( SkinAnalysisType, interpretation, physicalMeasurePoint, visualMeasurePoint );
    }
}
