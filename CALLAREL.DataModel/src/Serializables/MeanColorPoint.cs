using System;
using System.Drawing;

namespace CALLAREL.DataModel.Serializables
{
    /// <summary>
    ///     This class represents a point in a <see cref="Bitmap" /> with a color information based on the mean color value.
    /// </summary>
    [Serializable]
    public class MeanColorPoint
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the point within the image.
        /// </summary>
        public PointF Point
        {
            // Position within the image in floating-point coordinates.
            get { return this._Point; }
            set { this._Point = value; }
        }

        /// <summary>
        ///     Gets or sets the color on this point.
        /// </summary>
        public Color Color
        {
            // The colour stored alongside the Lab values; nothing here keeps the two consistent.
            get { return this._Color; }
            set { this._Color = value; }
        }

        /// <summary>
        ///     Gets or sets the Delta-E value on this point.
        /// </summary>
        public double DeltaE
        {
            // Stored as given; no range is enforced.
            get { return this._DeltaE; }
            set { this._DeltaE = value; }
        }

        /// <summary>
        ///     Gets or sets the Lab_L value on this point.
        /// </summary>
        public double Lab_L
        {
            // Lab components are stored independently of Color and are not derived here.
            get { return this._Lab_L; }
            set { this._Lab_L = value; }
        }

        /// <summary>
        ///     Gets or sets the Lab_a value on this point.
        /// </summary>
        public double Lab_a
        {
            get { return this._Lab_a; }
            set { this._Lab_a = value; }
        }

        /// <summary>
        ///     Gets or sets the Lab_b value on this point.
        /// </summary>
        public double Lab_b
        {
            get { return this._Lab_b; }
            set { this._Lab_b = value; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Value-type fields; a new instance starts at the origin with the default Color and all
        /// numeric values zero.
        /// </summary>
        private PointF _Point;
        private Color _Color;
        private double _DeltaE;
        private double _Lab_L;
        private double _Lab_a;
        private double _Lab_b;

        #endregion

        #region Constructors

        /// <summary>
        ///     Creates a new instance of the <see cref="MeanColorPoint" /> class.
        /// </summary>
        public MeanColorPoint()
        {
        }

        /// <summary>
        ///     Creates a new instance of the <see cref="MeanColorPoint" /> class.
        /// </summary>
        /// <param name="point">The image point.</param>
        /// <param name="color">The point color.</param>
        /// <param name="deltaE">The point Delta-E value.</param>
        /// <param name="lab_L">The point Lab_L value</param>
        /// <param name="lab_a">The point Lab_a value</param>
        /// <param name="lab_b">The point Lab_b value</param>
        public MeanColorPoint(PointF point, Color color, double deltaE, double lab_L, double lab_a, double lab_b)
        {
            // Assigned through the properties, matching the plain backing fields.
            this.Point = point;
            this.Color = color;
            this.DeltaE = deltaE;
            this.Lab_L = lab_L;
            this.Lab_a = lab_a;
            this.Lab_b = lab_b;
        }

        #endregion
    }
}
