/*
 * The two image camera types, stored as ushort: Visioscope 0, Visiopor 1.
 */
namespace CALLAREL.Standard.Device
{
    public enum ImgCamType : ushort
    {
        Visioscope,
        Visiopor
    }
}
