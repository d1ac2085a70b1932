/*
 * Selects which packaging picture stands for a product, such as a tube, dispenser or spray.
 */
namespace CALLAREL.DataModel.Definitions.Enums
{
    public enum ProductVisual
    {
        CanOpen,
        Containers,
        Dispenser,
        Makeup,
        RollOn,
        Serum,
        Supplements,
        Treatment,
        TreatmentHair,
        Tube,
        TubeDiagonal,
        TubeSun,
        Vaporizer,
        Spray,
        NailPolish,
    }
}
