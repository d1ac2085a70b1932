using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CKTMHex_Lib
{
    /// <summary>
    /// This class implements the calibration information of a (joined) TM-Hex probe. The calibration data includes:
    /// 1. A matrix of temperature offsets.
    /// 2. A matrix of relative humidity offsets.
    /// 3. A matrix of distances between TM-Hex sensor positions.
    /// </summary>
    public class ProbeCalibrationTM
    {

        /// <summary>
        /// Sizes are fixed by the constructor; the parameterless constructor leaves them 0 and the
        /// matrices null.
        /// </summary>
        private uint nCols_ = 0;
        public uint nCols { get { return nCols_; } }

        private uint nRows_ = 0;
        public uint nRows { get { return nRows_; } }

        /// <summary>
        /// The arrays are settable independently of nRows/nCols; the getters below read nRows x
        /// nCols entries and expect each array to be at least that large.
        /// </summary>
        public double[,] Toffs { get; set; } = null;
        public double[,] rHoffs { get; set; } = null;
        public double[,] dist { get; set; } = null;
        //Default constructor needed by SOAP Serializer
        public ProbeCalibrationTM() { }
        //Normal constructor
        public ProbeCalibrationTM(uint rows, uint cols)
        {
            // All three matrices share the same rows x cols shape.
            nRows_ = rows;
            nCols_ = cols;

            Toffs=new double[rows,cols];
            rHoffs=new double[rows,cols];
            dist=new double[rows,cols];
        }

        /// <summary>
        /// Copies Toffs into a new dense MathNet matrix, so changes to the result do not affect the
        /// stored array.
        /// </summary>
        public Matrix<double> GetToffs()
        {
            // uint is cast to int for MathNet; sizes above int.MaxValue would wrap.
            var matrix = Matrix<double>.Build.Dense((int)nRows, (int)nCols);
            for (var I = 0; I < nRows; I++)
            {
                for (var J = 0; J < nCols; J++)
                {
                    matrix[I, J] = Toffs[I, J];
                }
            }
            return matrix;
        }


        /// <summary>
        /// Same copy as GetToffs for the humidity offsets.
        /// </summary>
        public Matrix<double> GetrHoffs()
        {
            var matrix = Matrix<double>.Build.Dense((int)nRows, (int)nCols);
            for (var I = 0; I < nRows; I++)
            {
                for (var J = 0; J < nCols; J++)
                {
                    matrix[I, J] = rHoffs[I, J];
                }
            }
            return matrix;
        }


        /// <summary>
        /// Same copy as GetToffs for the sensor distances.
        /// </summary>
        public Matrix<double> GetDist()
        {
            var matrix = Matrix<double>.Build.Dense((int)nRows, (int)nCols);
            for (var I = 0; I < nRows; I++)
            {
                for (var J = 0; J < nCols; J++)
                {
                    matrix[I, J] = dist[I, J];
                }
            }
            return matrix;
        }
    }
}
