/*
 * Stores the R, F and Q parameters of one Cutometer measurement as nullable doubles, tagged with a
 * mode that is fixed at construction. The Set methods fill each group from the algorithm library's
 * parameter structs, and any group never set stays null. The + operator and the two / operators
 * let callers add up results of a single mode and turn that sum into an average. Throughout, null
 * means "no value" rather than zero. ToString renders every parameter on one line for display.
 */
using JALDATIX.Algorithms.MPA580;
using CutometerParameters = JALDATIX.Algorithms.MPA580.CutometerParameters;
using JALDATIX;
using System;
using System.Linq;
using System.Text;

namespace JALDATIX.ProbeFramework.Serializables.Models
{
    /// <summary>
    /// Holds the R, F and Q parameters of a measurement taken in a given <see cref="CutometerAutomaticMode"/>.
    /// </summary>
    public class CutometerResults
    {
        /// <summary>
        /// Set only in the constructor; the operators copy it from the left operand and reject
        /// results whose modes differ.
        /// </summary>
        public CutometerAutomaticMode Mode { get; private set; }

        #region R PARAMETERS

        public double? RParameter0
        {
            get; set;
        }

        public double? RParameter1
        {
            get; set;
        }
        public double? RParameter2
        {
            get; set;
        }

        public double? RParameter3
        {
            get; set;
        }

        public double? RParameter4
        {
            get; set;
        }
        public double? RParameter5
        {
            get; set;
        }

        public double? RParameter6
        {
            get; set;
        }

        public double? RParameter7
        {
            get; set;
        }

        public double? RParameter8
        {
            get; set;
        }

        public double? RParameter9
        {
            get; set;
        }

        public double? RParameter10
        {
            get; set;
        }

        #endregion

        #region F PARAMETERS

        public double? FParameter0
        {
            get; set;
        }

        public double? FParameter1
        {
            get; set;
        }
        public double? FParameter2
        {
            get; set;
        }

        public double? FParameter3
        {
            get; set;
        }

        public double? FParameter4
        {
            get; set;
        }

        #endregion

        #region Q PARAMETERS

        public double? QParameter0
        {
            get; set;
        }

        public double? QParameter1
        {
            get; set;
        }
        public double? QParameter2
        {
            get; set;
        }

        public double? QParameter3
        {
            get; set;
        }

        #endregion

        /// <summary>
        /// Every parameter starts null; the Set methods or the operators' object initializers fill
        /// them in.
        /// </summary>
        public CutometerResults(CutometerAutomaticMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Maps ParamR0 to ParamR10 one-to-one onto RParameter0 to RParameter10, overwriting any
        /// earlier values; F and Q parameters are untouched.
        /// </summary>
        public void SetRparameters(CutometerParameters.RParameters parameters)
        {
            RParameter0 = parameters.ParamR0;
            RParameter1 = parameters.ParamR1;
            RParameter2 = parameters.ParamR2;
            RParameter3 = parameters.ParamR3;
            RParameter4 = parameters.ParamR4;
            RParameter5 = parameters.ParamR5;
            RParameter6 = parameters.ParamR6;
            RParameter7 = parameters.ParamR7;
            RParameter8 = parameters.ParamR8;
            RParameter9 = parameters.ParamR9;
            RParameter10 = parameters.ParamR10;
        }

        /// <summary>
        /// Same one-to-one copy for the five F parameters.
        /// </summary>
        public void SetFparameters(CutometerParameters.FParameters parameters)
        {
            FParameter0 = parameters.ParamF0;
            FParameter1 = parameters.ParamF1;
            FParameter2 = parameters.ParamF2;
            FParameter3 = parameters.ParamF3;
            FParameter4 = parameters.ParamF4;
        }

        /// <summary>
        /// Same one-to-one copy for the four Q parameters.
        /// </summary>
        public void SetQparameters(CutometerParameters.QParameters parameters)
        {
            QParameter0 = parameters.ParamQ0;
            QParameter1 = parameters.ParamQ1;
            QParameter2 = parameters.ParamQ2;
            QParameter3 = parameters.ParamQ3;
        }


        #region OPERATORS
        /// <summary>
        /// Element-wise sum that tolerates nulls: a parameter null on one side takes the other
        /// side's value, so results lacking a value do not erase those that have it. Example:
        /// RParameter0 of 2.0 and null gives 2.0, while null and null stays null.
        /// </summary>
        public static CutometerResults operator +(CutometerResults first, CutometerResults second)
        {
            // Mixing modes throws ArgumentException before any value is combined.
            if(first.Mode != second.Mode)
            {
                throw new ArgumentException("Cannot add both CutometerResult as they do not have the same Mode!");
            }

            return new CutometerResults(first.Mode)
            {
                RParameter0 = AddNullableDouble(first.RParameter0, second.RParameter0),
                RParameter1 = AddNullableDouble(first.RParameter1, second.RParameter1),
                RParameter2 = AddNullableDouble(first.RParameter2, second.RParameter2),
                RParameter3 = AddNullableDouble(first.RParameter3, second.RParameter3),
                RParameter4 = AddNullableDouble(first.RParameter4, second.RParameter4),
                RParameter5 = AddNullableDouble(first.RParameter5, second.RParameter5),
                RParameter6 = AddNullableDouble(first.RParameter6, second.RParameter6),
                RParameter7 = AddNullableDouble(first.RParameter7, second.RParameter7),
                RParameter8 = AddNullableDouble(first.RParameter8, second.RParameter8),
                RParameter9 = AddNullableDouble(first.RParameter9, second.RParameter9),
                RParameter10 = AddNullableDouble(first.RParameter10, second.RParameter10),

                FParameter0 = AddNullableDouble(first.FParameter0, second.FParameter0),
                FParameter1 = AddNullableDouble(first.FParameter1, second.FParameter1),
                FParameter2 = AddNullableDouble(first.FParameter2, second.FParameter2),
                FParameter3 = AddNullableDouble(first.FParameter3, second.FParameter3),
                FParameter4 = AddNullableDouble(first.FParameter4, second.FParameter4),

                QParameter0 = AddNullableDouble(first.QParameter0, second.QParameter0),
                QParameter1 = AddNullableDouble(first.QParameter1, second.QParameter1),
                QParameter2 = AddNullableDouble(first.QParameter2, second.QParameter2),
                QParameter3 = AddNullableDouble(first.QParameter3, second.QParameter3),
            };
        }

        /// <summary>
        /// Divides every parameter by the same value using lifted nullable division, so null stays
        /// null and a non-null value divided by 0 gives infinity or NaN. Example: RParameter3 of
        /// 6.0 divided by 4 gives 1.5.
        /// </summary>
        public static CutometerResults operator /(CutometerResults first, double value)
        {
            return new CutometerResults(first.Mode)
            {
                RParameter0 = first.RParameter0 / value,
                RParameter1 = first.RParameter1 / value,
                RParameter2 = first.RParameter2 / value,
                RParameter3 = first.RParameter3 / value,
                RParameter4 = first.RParameter4 / value,
                RParameter5 = first.RParameter5 / value,
                RParameter6 = first.RParameter6 / value,
                RParameter7 = first.RParameter7 / value,
                RParameter8 = first.RParameter8 / value,
                RParameter9 = first.RParameter9 / value,
                RParameter10 = first.RParameter10 / value,

                FParameter0 = first.FParameter0 / value,
                FParameter1 = first.FParameter1 / value,
                FParameter2 = first.FParameter2 / value,
                FParameter3 = first.FParameter3 / value,
                FParameter4 = first.FParameter4 / value,

                QParameter0 = first.QParameter0 / value,
                QParameter1 = first.QParameter1 / value,
                QParameter2 = first.QParameter2 / value,
                QParameter3 = first.QParameter3 / value
            };
        }

        /// <summary>
        /// Turns a sum built with + into a per-parameter average. Each parameter is divided by how
        /// many results in the collection carry a non-null value for it, not by the collection's
        /// size. Example: results with RParameter0 of 2.0, null and 4.0 sum to 6.0 and the count is
        /// 2, so the average is 3.0 rather than 2.0.
        /// </summary>
        public static CutometerResults operator /(CutometerResults first, System.Collections.Generic.IEnumerable<CutometerResults> results)
        {
            // Only the collection is checked against first's mode, and first need not be one of
            // its members. An empty collection passes this check and makes every count zero.
            if (!results.All(x => x.Mode == first.Mode))
            {
                throw new ArgumentException("Cannot divide by the provided CutometerResults as they do not have the same Mode!");
            }

            // The collection is enumerated once per parameter, besides the mode check. Where a
            // count is zero, the parameter ends null if first held null, and infinity or NaN
            // otherwise.
            return new CutometerResults(first.Mode)
            {
                RParameter0 = first.RParameter0 / results.Where(x => x.RParameter0 != null).Count(),
                RParameter1 = first.RParameter1 / results.Where(x => x.RParameter1 != null).Count(),
                RParameter2 = first.RParameter2 / results.Where(x => x.RParameter2 != null).Count(),
                RParameter3 = first.RParameter3 / results.Where(x => x.RParameter3 != null).Count(),
                RParameter4 = first.RParameter4 / results.Where(x => x.RParameter4 != null).Count(),
                RParameter5 = first.RParameter5 / results.Where(x => x.RParameter5 != null).Count(),
                RParameter6 = first.RParameter6 / results.Where(x => x.RParameter6 != null).Count(),
                RParameter7 = first.RParameter7 / results.Where(x => x.RParameter7 != null).Count(),
                RParameter8 = first.RParameter8 / results.Where(x => x.RParameter8 != null).Count(),
                RParameter9 = first.RParameter9 / results.Where(x => x.RParameter9 != null).Count(),
                RParameter10 = first.RParameter10 / results.Where(x => x.RParameter10 != null).Count(),

                FParameter0 = first.FParameter0 / results.Where(x => x.FParameter0 != null).Count(),
                FParameter1 = first.FParameter1 / results.Where(x => x.FParameter1 != null).Count(),
                FParameter2 = first.FParameter2 / results.Where(x => x.FParameter2 != null).Count(),
                FParameter3 = first.FParameter3 / results.Where(x => x.FParameter3 != null).Count(),
                FParameter4 = first.FParameter4 / results.Where(x => x.FParameter4 != null).Count(),

                QParameter0 = first.QParameter0 / results.Where(x => x.QParameter0 != null).Count(),
                QParameter1 = first.QParameter1 / results.Where(x => x.QParameter1 != null).Count(),
                QParameter2 = first.QParameter2 / results.Where(x => x.QParameter2 != null).Count(),
                QParameter3 = first.QParameter3 / results.Where(x => x.QParameter3 != null).Count(),
            };
        }

        /// <summary>
        /// Treats null as missing rather than zero. Returns the sum when both values are set,
        /// whichever one is set when only one is, and null only when both are null.
        /// </summary>
        static double? AddNullableDouble(double? first, double? second)
        {
            if (first != null && second != null)
            {
                return first.Value + second.Value;
            }
            else if (first != null && second == null)
            {
                return first.Value;
            }
            else if (first == null && second != null)
            {
                return second.Value;
            }
            else
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Builds one line of "Name: value" pairs separated by " | ", such as "RParameter0: 0.123 |
        /// RParameter1: n/a".
        /// </summary>
        public override string ToString()
        {
            // Picks up every public property typed double?, which covers the twenty parameters and
            // excludes Mode. The order is whatever GetProperties returns, which .NET does not
            // promise to be declaration order.
            var propDoubles = typeof(CutometerResults).GetProperties().Where(p => p.PropertyType == typeof(double?));
            StringBuilder sb = new StringBuilder();
            foreach (var propDouble in propDoubles)
            {
                var propVal = propDouble.GetValue(this) as double?;
                string propName = propDouble.Name;

                if(propVal != null)
                {
                    // N3 gives three decimals with the current culture's group separators; for
                    // example 1234.5 becomes "1,234.500" under en-US.
                    sb.Append(propName + ": " + propVal.Value.ToString("N3"));
                }    
                else
                {
                    sb.Append(propName + ": n/a");
                }

                sb.Append(" | ");
            }

            // Drops the last two characters, the "| " of the final separator. The loop appends
            // twenty entries, so the builder is always long enough here.
            sb.Remove(sb.Length - 2, 2);

            return sb.ToString();
        }
    }
}
