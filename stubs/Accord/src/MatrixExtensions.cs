// Stand-in for Accord.NET: the ToMatrix and ToDouble array conversions of Accord.Math.
namespace Accord.Math
{
    public static class MatrixExtensions
    {
        /// <summary>
        /// Copies a jagged array into a rectangular one, transposed (the callers always ask for
        /// <paramref name="transpose"/>): row i of the input becomes column i of the result. All rows
        /// must have the length of the first.
        /// </summary>
        public static T[,] ToMatrix<T>(this T[][] array, bool transpose)
        {
            int rows = array.Length;
            int cols = rows == 0 ? 0 : array[0].Length;
            T[,] result = new T[cols, rows];
            for (int i = 0; i < rows; i++)
            {
                if (array[i].Length != cols)
                    throw new System.ArgumentException("All rows must have the same length.", nameof(array));
                for (int j = 0; j < cols; j++)
                    result[j, i] = array[i][j];
            }
            return result;
        }

        /// <summary>Converts every element to double.</summary>
        public static double[,] ToDouble(this float[,] matrix)
        {
            int rows = matrix.GetLength(0), cols = matrix.GetLength(1);
            var result = new double[rows, cols];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    result[i, j] = matrix[i, j];
            return result;
        }
    }
}
