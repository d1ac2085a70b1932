/*
 * Holds two doubles behind plain get/set properties, with a parameterless constructor for
 * serializers and one that fills both values; nothing is checked, so NaN or infinities pass
 * through unchanged.
 */
using System;

using Newtonsoft.Json;

namespace CALLAREL.DataModel.Serializables
{
    /// <summary>
    /// Contains two double values in one object
    /// </summary>
    [Serializable]
    public class DualValueSet
    {
        private double _FirstValue;
        private double _SecondValue;

        /// <inheritdoc />
        public double FirstValue
        {
            get { return this._FirstValue; }
            set { this._FirstValue = value; }
        }

        /// <inheritdoc />
        public double SecondValue
        {
            get { return this._SecondValue; }
            set { this._SecondValue = value; }
        }

        /// <summary>
        /// Leaves both values at 0.0.
        /// </summary>
        public DualValueSet()
        {
        }

        /// <inheritdoc />
        public DualValueSet(double firstValue, double secondValue)
        {
            this.FirstValue = firstValue;
            this.SecondValue = secondValue;
        }
    }
}
