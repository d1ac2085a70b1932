/*
 * Keeps samples as parallel arrays of times (T_S), temperatures (T_C) and validity flags, and
 * hands out Sample objects as views onto one position of those arrays. A Sample stores only its
 * collection and index, and each of its properties casts the collection to IValid, ITemperature or
 * ITime to reach the matching explicit indexer. Reads and writes through a Sample go straight into
 * the shared arrays.
 */
using System;
using System.Linq;

namespace CKTMHex_Lib.PredictionTemperature
{
    public class Sample
    {
        private readonly SampleCollection sampleCollection;
        private readonly int index;
        public Sample(SampleCollection sampleCollection, int index)
        {
            this.sampleCollection = sampleCollection;
            this.index = index;
        }

        public bool IsValid
        {
            // Casting to IValid selects the explicit indexer on the collection, so this reads
            // isValid[Index]. An index outside the array throws IndexOutOfRangeException.
            get => ((IValid)this.SampleCollection)[Index];
            set => ((IValid)this.SampleCollection)[Index] = value;
        }

        public double Temperature
        {
            get => ((ITemperature)this.SampleCollection)[Index];
            set => ((ITemperature)this.SampleCollection)[Index] = value;
        }

        public double Time
        {
            get => ((ITime)this.SampleCollection)[Index];
            set => ((ITime)this.SampleCollection)[Index] = value;
        }

        public SampleCollection SampleCollection => sampleCollection;
        public int Index => index;
    }


    public class SampleCollection: IValid, ITemperature, ITime
    {
        private double[] T_C_value;
        private double[] T_S_value;
        private bool[] isValid;

        /// <summary>
        /// Each access builds a new Sample view. Two views of the same index share the same arrays,
        /// so a write through one is seen by the other.
        /// </summary>
        public Sample this[int index] => new Sample(this, index);
        public double[] T_C
        {
            get => T_C_value;
            set => T_C_value = value;
        }
        public double[] T_S
        {
            get => T_S_value;
            set => T_S_value = value;
        }
        internal bool[] IsValid
        {
            get => isValid;
            set => isValid = value;
        }

        bool IValid.this[int index]
        {
            get => isValid[index];
            set => isValid[index] = value;
        }

        /// <summary>
        /// Explicit interface implementations let the temperature and time indexers coexist, since
        /// a class cannot declare two public indexers that both take a single int.
        /// </summary>
        double ITemperature.this[int index]
        {
            get => T_C_value[index];
            set => T_C_value[index] = value;
        }

        double ITime.this[int index]
        {
            get => T_S_value[index];
            set => T_S_value[index] = value;
        }

        public SampleCollection(double[] t_s, double[] t_c, bool[] valid = null)
        {
            this.T_C_value = t_c;
            this.T_S_value = t_s;
            // The arrays are stored by reference, so later changes by the caller show through.
            // When valid is omitted, one false flag is made per temperature; for example, t_c of
            // length 3 gives {false, false, false}.
            this.isValid = valid ?? Enumerable.Repeat(false, t_c.Length).ToArray();
        }

        public void AddValues(double time, double value, bool isValid = true)
        {
        }
    }


    public interface IValid
    {
        bool this[int index] { get; set; }
    }

    public interface ITemperature
    {
        double this[int index] { get; set; }
    }

    public interface ITime
    {
        double this[int index] { get; set; }
    }

}
