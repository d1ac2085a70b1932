/*
 * Two positions, with Left at 0 as the default value and Right at 1.
 */
namespace JALDATIX
{
    public enum CutometerDualPos
    {
        Left = 0,
        Right = 1
    }
}
