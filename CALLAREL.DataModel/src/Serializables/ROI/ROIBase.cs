using System;
using System.Drawing;

namespace CALLAREL.DataModel.Serializables.ROI
{
    /// <summary>
    /// Represents base interest area:
    ///  - JSON serializable
    ///  - adding offset to ROI
    /// </summary>
    [Serializable]
    public abstract class ROIBase
    {
        #region PROPERTIES

        /// <summary>
        /// The positon of upper left corner of the ROI.
        /// Given in pixels.
        /// </summary>
        public PointF OriginPoint { get; internal set; }

        /// <summary>
        /// The position of center of the ROI.
        /// Given in pixels.
        /// </summary>
        public PointF CenterPoint
        {
            // The center is derived from the bounding rectangle of the concrete shape, so for a
            // polygon it is the box center, not the centroid. Example: box at (10, 20) sized 40 x
            // 60 gives center (30, 50).
            get
            {
                var boundingRectangle = GetBoundingRectangle();
                var x = boundingRectangle.X + boundingRectangle.Width / 2;
                var y = boundingRectangle.Y + boundingRectangle.Height / 2;

                return new PointF(x, y);
            }
        }

        /// <summary>
        /// Width of ROI in pixels.
        /// </summary>
        public double Width { get; internal set; }

        /// <summary>
        /// Height of ROI in pixels.
        /// </summary>
        public double Height { get; internal set; }

        /// <summary>
        /// Maximum area that ROI can adopt in pixels.
        /// Could be set to null, if there is no such area.
        /// </summary>
        public RectangleF? MaxBoundingRectangle { get; internal set; }

        /// <summary>
        /// TRUE - if ROI is being selected; FALSE - otherwise.
        /// </summary>
        public Boolean IsSelected { get; set; } = true;

        #endregion PROPERTIES

        public ROIBase()
        {
        }

        /// <summary>
        /// Only the maximum area is stored here; origin and size are left for the derived
        /// constructor to set.
        /// </summary>
        public ROIBase(RectangleF maxBoundingRectangle)
        {
            MaxBoundingRectangle = maxBoundingRectangle;
        }

        protected abstract RectangleF GetBoundingRectangle();

        /// <summary>
        /// Moves whole ROI to new position. New position is original one with given offsets applied (if possible).
        /// New position can't exceed bounding rectangle and should be positive values.
        /// </summary>
        /// <param name="deltaX">Horizontal offset.</param>
        /// <param name="deltaY">Vertical offset.</param>
        public void OffsetOrigin(Single deltaX, Single deltaY)
        {
            var x = OriginPoint.X;
            var y = OriginPoint.Y;

            var newX = x + deltaX;
            var newY = y + deltaY;

            // Negative coordinates are clamped to zero first, so the region never starts left of
            // or above the image edge.
            if (newX < 0)
            {
                newX = 0;
            }
            if (newY < 0)
            {
                newY = 0;
            }
            // Only the maximum area's width and height are used, not its X and Y, so the limits
            // assume that area starts at zero. Example: width 100, region width 30, requested X 80
            // gives X 70.
            if (MaxBoundingRectangle != null)
            {
                // The far-edge clamp runs after the zero clamp, so a region wider than the maximum
                // area ends with a negative X.
                if (newX + Width >= (MaxBoundingRectangle.Value.Width))
                {
                    newX = MaxBoundingRectangle.Value.Width - (float)Width;
                }
                if (newY + Height >= (MaxBoundingRectangle.Value.Height))
                {
                    newY = MaxBoundingRectangle.Value.Height - (float)Height;
                }
            }

            OriginPoint = new PointF(newX, newY);
        }
    }
}
