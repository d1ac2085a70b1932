using App.Resources;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Linq;

namespace JALDATIX
{
    /// <summary>
    /// The returned probe values from Invitro.TMHex
    /// </summary>
    public class ProbeMeasureValueTMHex : ProbeMeasureValue
    {
        #region Dimensions / nRows, nCols
        /// <summary>
        /// Fixed number of columns used in this specific housing
        /// </summary>
        public uint nCols = 6;

        /// <summary>
        /// Fixed number of rows
        /// </summary>
        public uint nRows = 5;
        #endregion

        #region Probe measurement results (TEWL, TEWL_err, TEHL, TEHLWL, cH2OSkin, cH2OAmbient, TSkin, TAmbient, rHSkin, rHAmbient)

        /// <summary>
        /// TEWL Measurement Value
        /// </summary>
        public double TEWL = double.NaN;

        /// <summary>
        /// Measurement error term for the TEWL determination, arising from the regression of the sensor rise profile
        /// </summary>
        public double TEWL_err = double.NaN;

        /// <summary>
        /// The water evaporation rate of the skin measured with respect to the humidity
        /// </summary>
        public double TEHL = double.NaN;

        /// <summary>
        /// The measured quantity of water leaving the skin surface in g / m2 per second with respect to the air conductance
        /// </summary>
        public double TEHLWL = double.NaN;

        /// <summary>
        /// Measured skin humidity
        /// </summary>
        public double cH2OSkin = double.NaN;

        /// <summary>
        /// Humidity of the measuring environment
        /// </summary>
        public double cH2OAmbient = double.NaN;

        /// <summary>
        /// Skin Temperature
        /// </summary>
        public double TSkin = double.NaN;

        /// <summary>
        /// Temperature of the measuring environment
        /// </summary>
        public double TAmbient = double.NaN;

        /// <summary>
        /// Relative Humidity on Skin Surface
        /// </summary>
        public double rHSkin = double.NaN;

        /// <summary>
        /// Relative Humidity of the measuring environment
        /// </summary>
        public double rHAmbient = double.NaN;
        #endregion

        #region ctor
        /// <summary>
        /// Constructor for the decoded probe message
        /// </summary>
        /// <param name="state">ProbeState of the measuring device</param>
        /// <param name="nRows1">Numer of rows of the 2d arrays T and rH, pass zero to construct empty instances</param>
        /// <param name="nCols1">Numer of columns of the 2d arrays T and rH, pass zero to construct empty instances</param>
        /// <param name="T">Temperature array</param>
        /// <param name="rH">Relative Humidity array</param>
        public ProbeMeasureValueTMHex(ProbeState state, uint nRows1 = 5, uint nCols1 = 6, double[,] T = null, double[,] rH = null) : base(state)
        {
            // defaults
            nCols = nCols1;
            // The flat array holds 2 * nRows * nCols values: the whole T grid first, then the
            // whole rH grid.
            nRows = nRows1;

            var N = nCols * nRows;

            // dummy case
            if (T == null || rH == null)
            {
                // If either grid is missing, all values are NaN; size zero gives an empty array.
                Value = Enumerable.Repeat(double.NaN, 2 * (int)N).ToArray();
                return;
            }

            // new referenced bases
            Value = new double[2 * N];

            // direct assignment of the Values 
            uint counter = 0;
            // A 2D array is enumerated row by row, which matches the row-major index used by GetT;
            // the grid sizes must equal nRows by nCols or the layout becomes wrong.
            foreach (var item in T)
            {
                Value[counter++] = item;
            }

            foreach (var item in rH)
            {
                Value[counter++] = item;
            }
        }

        /// <summary>
        /// Constructor for invalid measuremt and empty instance
        /// </summary>
        public ProbeMeasureValueTMHex() : base(new ProbeState(0))
        {
            // The empty instance always uses the 5 x 6 layout: 60 NaN values.
            nCols = 6;
            nRows = 5;

            var N = nCols * nRows;

            // set to invalid
            Value = Enumerable.Repeat(double.NaN, 2 * (int)N).ToArray();
        }

        /// <summary>
        /// Constructor for complete measurement data
        /// </summary>
        /// <param name="state"></param>
        /// <param name="nRows1">Numer of rows of the 2d arrays T and rH, pass zero to construct empty instances</param>
        /// <param name="nCols1">Numer of columns of the 2d arrays T and rH, pass zero to construct empty instances</param>
        /// <param name="T">Temperature array</param>
        /// <param name="rH">Relative Humidity array</param>
        /// <param name="newTEWL"></param>
        /// <param name="newTEWL_err"></param>
        /// <param name="newTEHL"></param>
        /// <param name="newTEHLWL"></param>
        /// <param name="cH2OSkin"></param>
        /// <param name="cH2OAmbient"></param>
        /// <param name="rHSkin"></param>
        /// <param name="rHAmbient"></param>
        /// <param name="TSkin"></param>
        /// <param name="TAmbient"></param>
        public ProbeMeasureValueTMHex(ProbeState state, uint nRows1, uint nCols1, double[,] T, double[,] rH,
            double newTEWL = double.NaN, double newTEWL_err = double.NaN, double newTEHL = double.NaN, double newTEHLWL = double.NaN, double cH2OSkin = double.NaN, double cH2OAmbient = double.NaN,
            double rHSkin = double.NaN, double rHAmbient = double.NaN, double TSkin = double.NaN, double TAmbient = double.NaN)
            : this(state, nRows1, nCols1, T, rH)
        {
            // Scalar results are set after the grids; any value that is not passed stays NaN.
            TEWL = newTEWL;
            TEWL_err = newTEWL_err;
            TEHL = newTEHL;
            TEHLWL = newTEHLWL;
            this.cH2OSkin = cH2OSkin;
            this.cH2OAmbient = cH2OAmbient;
            this.rHSkin = rHSkin;
            this.rHAmbient = rHAmbient;
            this.TSkin = TSkin;
            this.TAmbient = TAmbient;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="n"></param>
        public ProbeMeasureValueTMHex(ProbeMeasureValueTMHex n) :
            this(n.State, n.nRows, n.nCols, n.GetT_2DArray(), n.GetrH_2DArray(),
                n.TEWL, n.TEWL_err, n.TEHL, n.TEHLWL, n.cH2OSkin, n.cH2OAmbient, n.rHSkin, n.rHAmbient,
                n.TSkin, n.TAmbient)
        { }


        #endregion

        #region getter for the flattened array
        /// <summary>
        /// Get T al (row,col)
        /// row must be in [0 .. nRows-1]
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public double GetT(int row, int col)
        {
            if (row < 0 || row >= nRows)
                throw new IndexOutOfRangeException(StringTable.Text264() + row.ToString() + StringTable.Text265() + (nRows - 1).ToString() + StringTable.Text266());

            if (col < 0 || col >= nCols)
                throw new IndexOutOfRangeException(StringTable.Text267() + col.ToString() + StringTable.Text265() + (nCols - 1).ToString() + StringTable.Text266());

            // Row-major index: row 2, col 3 with 6 columns gives 15.
            var idx = nCols * (uint)row + (uint)col;

            return Value[idx];
        }

        /// <summary>
        /// Get T as 2d array
        /// </summary>
        /// <returns></returns>
        public MathNet.Numerics.LinearAlgebra.Matrix<double> GetT()
        {
            var mx = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense((int)nRows, (int)nCols);

            for (int row = 0; row < nRows; row++)
                for (int col = 0; col < nCols; col++)
                    mx[row, col] = GetT(row, col);

            return mx;
        }


        /// <summary>
        /// Get T 0 a 2d array
        /// </summary>
        /// <returns></returns>
        public double[,] GetT_2DArray()
        {
            var mx = new double[nRows, nCols];

            for (int row = 0; row < nRows; row++)
                for (int col = 0; col < nCols; col++)
                    mx[row, col] = GetT(row, col);

            return mx;
        }

        /// <summary>
        /// Get rH al (row,col)
        /// row must be in [0 .. nRows-1]
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        public double GetrH(int row, int col)
        {
            if (row < 0 || row >= nRows)
                throw new IndexOutOfRangeException(StringTable.Text264() + row.ToString() + StringTable.Text265() + (nRows - 1).ToString() + StringTable.Text266());

            if (col < 0 || col >= nCols)
                throw new IndexOutOfRangeException(StringTable.Text267() + col.ToString() + StringTable.Text265() + (nCols - 1).ToString() + StringTable.Text266());

            // rH starts right after the T grid: with 5 x 6, row 0 col 0 is at index 30.
            var idx = (nCols * (uint)row + (uint)col) + nCols * nRows;

            return Value[idx];
        }

        /// <summary>
        /// Get rH as 2d array
        /// </summary>
        /// <returns></returns>
        public MathNet.Numerics.LinearAlgebra.Matrix<double> GetrH()
        {
            var mx = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense((int)nRows, (int)nCols);

            for (int row = 0; row < nRows; row++)
                for (int col = 0; col < nCols; col++)
                    mx[row, col] = GetrH(row, col);

            return mx;
        }

        /// <summary>
        /// Get rh 0 a 2d array
        /// </summary>
        /// <returns></returns>
        public double[,] GetrH_2DArray()
        {
            var mx = new double[nRows, nCols];

            for (int row = 0; row < nRows; row++)
                for (int col = 0; col < nCols; col++)
                    mx[row, col] = GetrH(row, col);

            return mx;
        }
        #endregion

    }
}
