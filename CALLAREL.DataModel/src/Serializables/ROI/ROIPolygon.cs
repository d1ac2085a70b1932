using System;
using System.Collections.Generic;
using System.Drawing;

namespace CALLAREL.DataModel.Serializables.ROI
{
    /// <summary>
    /// Represents Point of Interest in form of Polygon:
    ///  - calculation of origin point (upper left corner), width and height based on area of points
    /// </summary>
    [Serializable]
    public class ROIPolygon : ROIBase
    {
        #region FIELDS

        /// <summary>
        /// Every assignment through the property recalculates origin, width and height, so the
        /// derived box stays in step with the points.
        /// </summary>
        private List<PointF> _Points;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// List of point in area of interest.
        /// </summary>
        public List<PointF> Points
        {
            get
            {
                return _Points;
            }
            set
            {
                // The list is kept by reference, not copied, so changes made to it from outside
                // skip the recalculation until one of the offset methods runs.
                _Points = value;
                HandlePointsChanged();
            }
        }

        #endregion PROPERTIES

        /// <summary>
        /// Standard constructor.
        /// Initialize PointsList as empty list.
        /// </summary>
        public ROIPolygon()
        {
            Points = new List<PointF>();
        }

        /// <summary>
        /// Overloaded constructor.
        /// </summary>
        /// <param name="points">List of points.</param>
        public ROIPolygon(List<PointF> points)
        {
            Points = points;
        }

        #region PUBLIC METHODS

        /// <summary>
        /// Moves whole ROI to new position by given offset.
        /// </summary>
        /// <param name="deltaX">Horizontal offset.</param>
        /// <param name="deltaY">Vertical offset.</param>
        public void OffsetPoints(float deltaX, float deltaY)
        {
            // Each point is replaced rather than mutated, because PointF is a value type and the
            // list indexer returns a copy.
            for (int i = 0; i < Points.Count; i++)
            {
                var x = Points[i].X;
                var y = Points[i].Y;
                Points[i] = new PointF(x + deltaX, y + deltaY);
            }

            HandlePointsChanged();
        }

        /// <summary>
        /// Moves given point to new position by given offset.
        /// </summary>
        /// <param name="point">Point to move.</param>
        /// <param name="deltaX">Horizontal offset.</param>
        /// <param name="deltaY">Vertical offset.</param>
        public void OffsetPoint(PointF point, Single deltaX, Single deltaY)
        {
            // Every point whose coordinates exactly equal the given point moves, so duplicate
            // vertices all shift together.
            for (int i = 0; i < Points.Count; i++)
            {
                if (Points[i].X == point.X)
                {
                    if (Points[i].Y == point.Y)
                    {
                        var x = Points[i].X;
                        var y = Points[i].Y;
                        Points[i] = new PointF(x + deltaX, y + deltaY);
                    }
                }
            }

            HandlePointsChanged();
        }

        #endregion PUBLIC METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Handler for changed points value.
        /// Refreshes width and height values.
        /// </summary>
        private void HandlePointsChanged()
        {
            var boundingRectangle = GetBoundingRectangle();
            OriginPoint = new PointF(boundingRectangle.X, boundingRectangle.Y);
            Width = boundingRectangle.Width;
            Height = boundingRectangle.Height;
        }

        protected override RectangleF GetBoundingRectangle()
        {
            // The minimum starts at the largest float and the maximum at the smallest. With no
            // points the result has a huge negative width and height, so an empty polygon gives a
            // meaningless box.
            var xMin = Single.MaxValue;
            var xMax = Single.MinValue;
            var yMin = xMin;
            var yMax = xMax;

            foreach (var point in Points)
            {
                if (point.X < xMin)
                {
                    xMin = point.X;
                }
                if (point.Y < yMin)
                {
                    yMin = point.Y;
                }
                if (point.X > xMax)
                {
                    xMax = point.X;
                }
                if (point.Y > yMax)
                {
                    yMax = point.Y;
                }
            }

            return new RectangleF(xMin, yMin, xMax - xMin, yMax - yMin);
        }

        /// <summary>
        /// TRUE - if given point is inside ROI area; FALSE - otherwise.
        /// </summary>
        public Boolean IsPointInside(PointF point)
        {
            // This is an even-odd ray test. The counter flips on each edge crossed, so an odd
            // number of crossings means inside.
            var counter = 0;
            var totalPoints = Points.Count;
            // Fewer than three points enclose no area, so such a polygon never contains anything.
            if (totalPoints < 3)
            {
                return false;
            }

            // The walk starts from the last point so the closing edge back to the first point is
            // also tested.
            var point1 = new PointF(Points[totalPoints - 1].X, Points[totalPoints - 1].Y);

            for (int i = 0; i < totalPoints; i++)
            {
                var point2 = new PointF(Points[i].X, Points[i].Y);

                PointF p1, p2;
                // The edge endpoints are ordered by X so the cross-product comparison uses a
                // consistent direction for every edge.
                if (point2.X > point1.X)
                {
                    p1 = point1;
                    p2 = point2;
                }
                else
                {
                    p1 = point2;
                    p2 = point1;
                }

                var cross1 = (point.Y - p1.Y) * (p2.X - p1.X);
                var cross2 = (p2.Y - p1.Y) * (point.X - p1.X);

                // The first check is true only when the test X lies in the edge's half-open X
                // span, so a vertex shared by two edges is counted once.
                if (point2.X < point.X == point.X <= point1.X
                    && cross1 < cross2)
                {
                    counter = !(counter == 1) ? 1 : 0;
                }

                point1 = point2;
            }

            return counter == 1;
        }

        /// <summary>
        /// Gets interpolation between given points based ib given percentage.
        /// </summary>
        /// <param name="point1">First point.</param>
        /// <param name="point2">Second point.</param>
        /// <param name="percentage">Percentge</param>
        private PointF GetPointBetweenPoints(PointF point1, PointF point2, Double percentage)
        {
            return new PointF(Interpolate(point1.X, point2.X, percentage), Interpolate(point1.Y, point2.Y, percentage));
        }

        /// <summary>
        /// Gets interpolation between given values based ib given percentage.
        /// </summary>
        /// <param name="value1">First value</param>
        /// <param name="value2">Second value</param>
        /// <param name="percentage">Percentage</param>
        private float Interpolate(float value1, float value2, double percentage)
        {
            return value1 + (float)percentage * (value2 - value1);
        }

        #endregion PRIVATE METHODS
    }
}
