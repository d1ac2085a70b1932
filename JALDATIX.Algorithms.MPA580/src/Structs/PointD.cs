namespace JALDATIX.Algorithms.MPA580.Structs
{
    /// <summary>
    /// A point of a Cutometer curve: X is the time, Y the depth.
    /// </summary>
    public struct PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}
