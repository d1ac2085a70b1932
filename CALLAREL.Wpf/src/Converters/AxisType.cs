/*
 * Declares the X and Y axes; X is zero, so it is the default.
 */
namespace CALLAREL.Wpf.Converters
{
    public enum AxisType
    {
        X,
        Y
    }
}
