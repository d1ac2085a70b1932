using System;
using System.Collections.Generic;
using System.Drawing;
using JALDATIX.IP.ImageLib.InternalUtils;

namespace JALDATIX.IP.ImageLib.Blobs
{
  /// <summary>
  /// One connected region found by LabelImage, with its boundary data and shape features; the
  /// features are only valid after CalculateFeatures has run.
  /// </summary>
  public class Blob
  {
    /// <summary>
    /// Eight-direction codes 0 to 7, one per boundary step from BoundaryStartPoint;
    /// ExtractPointListByChainCode replays them into boundary points.
    /// </summary>
    public List<Int32> ChainCode;

    /// <summary>
    /// contains all Points of this Blob
    /// </summary>
    public List<Point> BlobPoints;

    /// <summary>
    /// Eigenvalues of the covariance built from m20, m11, m02 divided by PixelCount; the first is
    /// never smaller than the second.
    /// </summary>
    public Double eigenValue_First;   //größerer Eigenwert
    public Double eigenValue_Second;  //kleinerer Eigenwert

    public Double Perimeter { get; set; }

    /// <summary>
    /// Number of pixels of this Blob
    /// </summary>
    public Double Area { get; set; }

    /// <summary>
    /// Circularity = perimeter²/area
    /// </summary>
    public Double Circularity { get; set; }

    /// <summary>
    /// Width and Height are right minus left and down minus up, so a one-pixel blob has size 0 by
    /// 0; users add 1 where they need pixel counts.
    /// </summary>
    public Rectangle AxisAlignedBoundingBox { get; set; }
    public Int32 PixelCount { get; set; }
    public Int32 Label { get; set; }

    /// <summary>
    /// coordinate of the Point at the bodes when the walk starts institute
    /// </summary>
    public Point BoundaryStartPoint { get; set; }
    /// <summary>
    /// Coordinate of the MidPoint of this Blob
    /// </summary>
    public Point MidPoint { get; set; }

    /// <summary>
    /// Moments of higher order
    /// </summary>
    public Int64 m11, m02, m20;

    /// <summary>
    /// normalized Moments of higher order
    /// </summary>
    public Double eta11, eta02, eta20;

    /// <summary>
    /// Eccentricity
    /// </summary>
    public Double eccentricity;

    /// <summary>
    /// H1 and H2 are normalized Moments of the second order (Hu's Moment-Invariants)
    /// </summary>
    public Double h1, h2;

    /// <summary>
    /// Mathematic angle in radians between x-axis and major axis
    /// </summary>
    public Double math_angle;

    /// <summary>
    /// Natural angle in deg between x-axis and major axis
    /// </summary>
    public Double natural_angle_deg;

    /// <summary>
    /// Natural angle in rad between x-axis and major axis
    /// </summary>
    public Double natural_angle_rad;

    //feature für schiefe packstücke: achse, seiten, winkel

    public PointF VectorMajoxAxis;
    public PointF VectorMinorAxis;
    public Point MinPointMajorAxes;
    public Point MaxPointMajorAxes;
    public Point MinPointMinorAxes;
    public Point MaxPointMinorAxes;
    // Coordinate of the 4 corners of the object
    public PointF[] BoundingRectangle = new PointF[4];
    /// <summary>
    /// After CalculateFeatures, BoundingRectWidth is never smaller than BoundingRectHeight.
    /// </summary>
    public Double BoundingRectWidth;
    public Double BoundingRectHeight;

    /// <summary>
    /// Color which is used to fill the Blob
    /// </summary>
    public Color FillColor = Color.White;

    public override string ToString()
    {
      // Ev1/Ev2 is infinite or NaN when the second eigenvalue is 0, as for a blob that is a single
      // straight line of pixels.
      return String.Format("Label={0}, PixelCount={1}, Ev1/Ev2={2} ", Label, PixelCount, eigenValue_First / eigenValue_Second);
    }

    /// <summary>
    /// Needs BlobPoints, MidPoint, PixelCount, Area and Perimeter set first; fills moments, angles,
    /// axes and the rotated box from them.
    /// </summary>
    internal void CalculateFeatures()
    {
      // Area comes from the traced outline, so a single pixel or a one-pixel-wide line can have
      // area 0; circularity is then set to 0 rather than dividing by zero.
      if (this.Area == 0.0)
        this.Circularity = 0.0;
      else
        this.Circularity = this.Perimeter * this.Perimeter / this.Area;

      // Reset so that a second call does not add onto earlier sums.
      m02 = 0;
      m11 = 0;
      m20 = 0;
      foreach (Point point in this.BlobPoints)
      {
        this.m02 += Mathematics.Term_CentralMoment(0, 2, point.X, point.Y, MidPoint.X, MidPoint.Y);
        this.m11 += Mathematics.Term_CentralMoment(1, 1, point.X, point.Y, MidPoint.X, MidPoint.Y);
        this.m20 += Mathematics.Term_CentralMoment(2, 0, point.X, point.Y, MidPoint.X, MidPoint.Y);
      }

      // Ranges 0 for a round blob to 1 for a line; when m20 + m02 is 0, as for a single pixel,
      // this is 0/0 and gives NaN.
      this.eccentricity = (1.0 * (m20 - m02) * (m20 - m02) + 4.0 * m11 * m11)
        / ((1.0 * (m20 + m02)) * (m20 + m02));

      // Dividing by the squared pixel count makes the eta values independent of blob size; the
      // square is taken in double so it cannot overflow int.
      double a = 1.0 * this.PixelCount * this.PixelCount;
      this.eta02 = 1.0 * m02 / a;
      this.eta11 = 1.0 * m11 / a;
      this.eta20 = 1.0 * m20 / a;

      //normalized Momentinvariants
      h1 = eta20 + eta02;
      h2 = (eta20 - eta02) * (eta20 - eta02) + 4 * eta11 * eta11;

      // Equal m20 and m02 would divide by zero; the angle is then the limit of the half-angle,
      // plus or minus 45 degrees by the sign of m11, or 0 when m11 is also 0.
      if (m20 != m02)
        math_angle = 0.5 * Math.Atan(2.0 * m11 / (m20 - m02));
      else
        math_angle = 0.25 * Math.PI * Math.Sign(m11);

      // Atan only yields half-angles in -45 to 45 degrees; these branches map them onto a natural
      // angle from 0 to 180 degrees. Example: math_angle 0.3 with m20 >= m02 gives PI - 0.3, about
      // 2.84 rad.
      if (m20 >= m02)
      {
        if (math_angle <= 0)
          natural_angle_rad = -1.0 * math_angle;
        else
          natural_angle_rad = Math.PI - math_angle;
      }
      else
        natural_angle_rad = 90.0 * Math.PI / 180.0 - math_angle;

      natural_angle_deg = Mathematics.RadToDeg(natural_angle_rad);

      float cos_AngleX = (float)Math.Cos(natural_angle_rad);
      float sin_AngleX = (float)Math.Sin(natural_angle_rad);

      // Y is negated because image rows grow downward while the angle is measured as usual for y
      // upward.
      VectorMajoxAxis = new PointF(cos_AngleX, -sin_AngleX);
      VectorMinorAxis = new PointF(sin_AngleX, cos_AngleX);

      // Central moments divided by pixel count give the covariance entries: b1 is the y variance,
      // d1 the x variance, c1 the covariance.
      double b1 = 1.0 * m02 / this.PixelCount;
      double c1 = 1.0 * m11 / this.PixelCount;
      double d1 = 1.0 * m20 / this.PixelCount;

      // Eigenvalues of a 2x2 symmetric matrix: mean of the diagonal plus or minus half the root of
      // 4c² + (d - b)². Example: d1 = 4, b1 = 1, c1 = 0 gives 2.5 ± 1.5, so 4 and 1.
      double x1 = 0.5 * (d1 + b1);
      double y1 = 0.5 * Math.Sqrt(4 * c1 * c1 + (d1 - b1) * (d1 - b1));
      this.eigenValue_First = x1 + y1; //größerer Eigenwert
      this.eigenValue_Second = x1 - y1; //kleinerer Eigenwert

      //extract min and max points on minor and major axes
      ExtractMinAndMaxPointsOnOrientationAxes(this.BlobPoints, this.VectorMinorAxis, this.MidPoint, out this.MinPointMajorAxes, out this.MaxPointMajorAxes);
      // The major-axis extremes are measured as distances from the line through MidPoint along the
      // minor axis, and the minor-axis extremes from the line along the major axis.
      ExtractMinAndMaxPointsOnOrientationAxes(this.BlobPoints, this.VectorMajoxAxis, this.MidPoint, out this.MinPointMinorAxes, out this.MaxPointMinorAxes);

      // Corners are where lines through the extreme points cross: 0 is min/min, 1 is
      // min-major/max-minor, 2 is max/max, 3 is max-major/min-minor; this order keeps the polygon
      // from crossing itself when drawn.
      this.BoundingRectangle[0] = Mathematics.IntersectionPoint_TwoLines(this.MinPointMajorAxes.X, this.MinPointMajorAxes.Y, this.VectorMinorAxis.X, this.VectorMinorAxis.Y,
                          this.MinPointMinorAxes.X, this.MinPointMinorAxes.Y, this.VectorMajoxAxis.X, this.VectorMajoxAxis.Y);

      this.BoundingRectangle[1] = Mathematics.IntersectionPoint_TwoLines(this.MinPointMajorAxes.X, this.MinPointMajorAxes.Y, this.VectorMinorAxis.X, this.VectorMinorAxis.Y,
                         this.MaxPointMinorAxes.X, this.MaxPointMinorAxes.Y, this.VectorMajoxAxis.X, this.VectorMajoxAxis.Y);

      this.BoundingRectangle[3] = Mathematics.IntersectionPoint_TwoLines(this.MaxPointMajorAxes.X, this.MaxPointMajorAxes.Y, this.VectorMinorAxis.X, this.VectorMinorAxis.Y,
                         this.MinPointMinorAxes.X, this.MinPointMinorAxes.Y, this.VectorMajoxAxis.X, this.VectorMajoxAxis.Y);

      this.BoundingRectangle[2] = Mathematics.IntersectionPoint_TwoLines(this.MaxPointMajorAxes.X, this.MaxPointMajorAxes.Y, this.VectorMinorAxis.X, this.VectorMinorAxis.Y,
                        this.MaxPointMinorAxes.X, this.MaxPointMinorAxes.Y, this.VectorMajoxAxis.X, this.VectorMajoxAxis.Y);

      // Side lengths are measured between neighbouring corners, then sorted so Width holds the
      // longer side.
      this.BoundingRectWidth = Mathematics.Distance_PointToPoint(this.BoundingRectangle[1].X, this.BoundingRectangle[1].Y, this.BoundingRectangle[2].X, this.BoundingRectangle[2].Y);
      this.BoundingRectHeight = Mathematics.Distance_PointToPoint(this.BoundingRectangle[0].X, this.BoundingRectangle[0].Y, this.BoundingRectangle[1].X, this.BoundingRectangle[1].Y);
      if (BoundingRectWidth < BoundingRectHeight)
        Tools.Swap(ref BoundingRectWidth, ref BoundingRectHeight);
    }

    /// <summary>
    /// Finds the blob points with the smallest and largest signed distance to the line through
    /// PointOnVectorAxes with direction VectorAxis; for an empty list both outputs stay at
    /// PointOnVectorAxes.
    /// </summary>
    static void ExtractMinAndMaxPointsOnOrientationAxes(List<Point> BlobPoints, PointF VectorAxis, Point PointOnVectorAxes, out Point minPoint, out Point maxPoint)
    {
      double A = -VectorAxis.Y;
      double B = VectorAxis.X;
      double C = -(VectorAxis.Y * PointOnVectorAxes.X + VectorAxis.X * PointOnVectorAxes.Y);
      double minDist = Double.MaxValue;
      // Double.MinValue is the most negative double, so the first point always sets both extremes.
      double maxDist = Double.MinValue;
      minPoint = PointOnVectorAxes;
      maxPoint = PointOnVectorAxes;
      foreach (Point p in BlobPoints)
      {
        double dist = Mathematics.SignedDistance_LineToPoint(A, B, C, p.X, p.Y);
        if (dist < minDist)
        {
          minDist = dist;
          minPoint = p;
        }
        if (dist > maxDist)
        {
          maxDist = dist;
          maxPoint = p;
        }
      }
    }
  }
}
