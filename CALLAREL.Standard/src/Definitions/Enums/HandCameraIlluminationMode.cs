/*
 * Illumination colour of the hand camera; Undefined is the default value.
 */
namespace CALLAREL.Standard.Definitions.Enums
{
    using CALLAREL.DataModel.Definitions.Enums;

    public enum HandCameraIlluminationMode
    {
        Undefined,
        Red,
        Blue
    }
}
