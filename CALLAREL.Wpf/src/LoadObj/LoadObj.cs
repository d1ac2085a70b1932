/*
 * ObjMaterial stores one material's shading values, with colors held as Point3D triples, plus an
 * optional WPF MaterialGroup. Point3DExtensions adds two helpers: one rounds a point's
 * coordinates, and one moves a point along its direction from a center to a set distance.
 */
using System.Windows.Media.Media3D;
using System;

namespace LoadObj
{
    public class ObjMaterial
    {
        /// <summary>
        /// Filename, Name and MatGroup are public fields. The other values sit behind properties
        /// that pass them through with no range checks.
        /// </summary>
        public string Filename;
        public string Name = string.Empty;
        private double ns;
        private double alpha;
        private double ni;
        private Point3D kd;
        private Point3D ks;
        private Point3D ka;
        private Point3D ke;
        private Point3D tf;
        private int illumination;
        /// <summary>
        /// Stays null until a caller assigns it, because nothing in this class builds it.
        /// </summary>
        public MaterialGroup? MatGroup = null;

        public double Ns
        {
            get
            {
                return ns;
            }
            set
            {
                ns = value;
            }
        }
        public double Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                alpha = value;
            }
        }
        public double Ni
        {
            get
            {
                return ni;
            }
            set
            {
                ni = value;
            }
        }
        public Point3D Kd
        {
            get
            {
                return kd;
            }
            set
            {
                kd = value;
            }
        }
        public Point3D Ks
        {
            get
            {
                return ks;
            }
            set
            {
                ks = value;
            }
        }
        public Point3D Ka
        {
            get
            {
                return ka;
            }
            set
            {
                ka = value;
            }
        }
        public Point3D Ke
        {
            get
            {
                return ke;
            }
            set
            {
                ke = value;
            }
        }
        public Point3D Tf
        {
            get
            {
                return tf;
            }
            set
            {
                tf = value;
            }
        }
        public int illum
        {
            get
            {
                return illumination;
            }
            set
            {
                illumination = value;
            }
        }
    }

    public static class Point3DExtensions
    {
        /// <summary>
        /// Each coordinate is rounded on its own with Math.Round, which rounds midpoints to even.
        /// For example, (1.23456, 0, 7.8889) becomes (1.235, 0, 7.889). Math.Round throws if
        /// decimals is outside 0 to 15.
        /// </summary>
        public static Point3D Round(this Point3D point, int decimals = 3)
        {
            double x = Math.Round(point.X, decimals);
            double y = Math.Round(point.Y, decimals);
            double z = Math.Round(point.Z, decimals);

            return new Point3D(x, y, z);
        }

        // 設定向量與長度，將 point 轉換到與 center 相同距離，只修改其方向
        public static Point3D SetDistanceFrom(this Point3D point, Point3D center, double distance)
        {
            // For example, center (0,0,0), point (3,4,0) and distance 10 give a direction of
            // length 5, so the result is (6,8,0). If point equals center, the length is zero and
            // the coordinates become NaN. A negative distance places the result on the opposite
            // side of center.
            Vector3D direction = point - center;
            return center + direction / direction.Length * distance;
        }
    }

}
