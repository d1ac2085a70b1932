/*
 * Declares three analysis value visualization modes; Basic is zero, so it is the default value.
 */
namespace CALLAREL.Wpf.Controls
{
    public enum AnalysisValueVisualizationMode
    {
        Basic,
        Left,
        Right
    }
}
