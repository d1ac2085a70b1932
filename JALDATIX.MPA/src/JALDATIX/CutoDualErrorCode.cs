/*
 * Error codes with explicit values 0 through 3, so NoMPA, at 0, is the default value.
 */
namespace JALDATIX
{
    public enum CutoDualErrorCode
    {
        NoMPA = 0x00,
        NoCutoDual = 0x01,
        NoCutoAtPos = 0x02,
        NoCutoSelected = 0x03
    }
}
