/*
 * Describes a rectangular ROI whose bounding rectangle is simply its origin and size. Constructors
 * without an origin start at (0,0), and those taking a maximum bounding rectangle pass it to the
 * base so OffsetOrigin clamps moves to it.
 */
using System;
using System.Drawing;

namespace CALLAREL.DataModel.Serializables.ROI
{
    /// <summary>
    /// Represents standard rectangle area of interest.
    /// </summary>
    [Serializable]
    public class ROIRectangle : ROIBase
    {
        #region CONSTRUCTORS

        public ROIRectangle()
        {
            OriginPoint = new PointF();
        }

        public ROIRectangle(double width, double height)
        {
            OriginPoint = new PointF();
            Width = width;
            Height = height;
        }

        public ROIRectangle(double width, double height, RectangleF maxBoundingRectangle)
            : base(maxBoundingRectangle)
        {
            OriginPoint = new PointF();
            Width = width;
            Height = height;
        }

        public ROIRectangle(PointF origin, double width, double height)
        {
            OriginPoint = origin;
            Width = width;
            Height = height;
        }

        public ROIRectangle(PointF origin, double width, double height, RectangleF maxBoundingRectangle)
            : base(maxBoundingRectangle)
        {
            OriginPoint = origin;
            Width = width;
            Height = height;
        }

        #endregion CONSTRUCTORS

        protected override RectangleF GetBoundingRectangle()
        {
            // Width and Height are narrowed from double to float here; for origin (10,20), width
            // 40 and height 30 the base CenterPoint is (30,35).
            return new RectangleF(OriginPoint.X, OriginPoint.Y, (float)Width, (float)Height);
        }
    }
}
