using System;
using System.Linq;

namespace CKTMHex_Lib.PredictionTemperature
{
    public partial class PredictSkinTemperature
    {
        /// <summary>
        /// Least-squares fit of the selected model over the valid samples. With its inverse time
        /// constant fixed, the model is linear in (start, end): T = p0 * exp(-tau t) + p1 * (1 - exp(-tau t)).
        /// Returns the residuals of all samples, their sigma over the valid samples, and the valid
        /// samples that lie within 3 sigma of the fitted curve.
        /// </summary>
        private static void FitModelFunc(out Tuple<double, double> fitPars, out double[] res, out double sigma, out bool[] isValidAdd,
            double[] t, double[] T, Tuple<double, double> startPars, bool[] isValid, ModelFuncType f)
        {
            var model = new[] { ModelFunc1, ModelFunc2, ModelFunc3, ModelFunc4 }[(int)f];
            double saa = 0, sab = 0, sbb = 0, saT = 0, sbT = 0;
            int n = 0;
            for (int i = 0; i < t.Length; i++)
            {
                if (!isValid[i]) continue;
                double a = model(1, 0, t[i]), b = model(0, 1, t[i]);
                saa += a * a; sab += a * b; sbb += b * b; saT += a * T[i]; sbT += b * T[i];
                n++;
            }
            double det = saa * sbb - sab * sab;
            fitPars = n < 2 || det == 0
                ? startPars ?? new Tuple<double, double>(double.NaN, double.NaN)
                : new Tuple<double, double>((saT * sbb - sbT * sab) / det, (sbT * saa - saT * sab) / det);

            res = GetModelFuncValues(t, T, fitPars, f);
            var validRes = res.Where((r, i) => isValid[i]).ToArray();
            sigma = validRes.Length > 2 ? Math.Sqrt(validRes.Sum(r => r * r) / (validRes.Length - 2)) : 0;

            var limit = 3 * sigma;
            var residuals = res;
            isValidAdd = isValid.Select((valid, i) => valid && !(Math.Abs(residuals[i]) > limit)).ToArray();
        }
    }
}
