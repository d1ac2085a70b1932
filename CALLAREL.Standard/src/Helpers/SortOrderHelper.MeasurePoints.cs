using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.Helpers
{
    public static partial class SortOrderHelper
    {
        /// <summary>
        /// Sort key of a measure point: the enum's order, which runs from head to feet.
        /// </summary>
        public static int SortPhysicalMeasurePoints(PhysicalMeasurePoint measurePoint) => (int)measurePoint;

        /// <summary>
        /// Sort key of a capture angle: front first, then left and right.
        /// </summary>
        public static int SortVisiofaceAngles(VisiofaceAngle angle) => (int)angle;
    }
}
