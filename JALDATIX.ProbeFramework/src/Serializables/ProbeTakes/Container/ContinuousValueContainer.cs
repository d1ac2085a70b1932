/*
 * Collects a growing series of nullable readings under an identifier and a unit, and recomputes
 * the average, robust average, spread and sigma after each change. A calculator object, created
 * per container through its parameterless constructor, does the statistics. Null readings are
 * stored as gaps that keep their position but are filtered out before calculation. An optional
 * window size limits the statistics to the most recent readings. The three-parameter variant works
 * the same way, but its spread and sigma results can have a different type from the readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Interfaces.Statistics;

namespace JALDATIX.ProbeFramework.Serializables.ProbeTakes.Container
{
    [System.Serializable]
    public abstract class ContinuousValueContainer : ValueContainerBase
    {
        /// <summary>
        /// Fixed at construction; it can only be set from inside this class.
        /// </summary>
        public string Identifier { get; private set; }

        public ContinuousValueContainer(string identifier, MeasurementValueUnit unit = MeasurementValueUnit.None)
            : base(unit)
        {
            Identifier = identifier;
        }
    }

    /// <summary>
    /// T must be a value type so that readings can be stored as T?. The calculator needs a public
    /// parameterless constructor, which the field initializer uses.
    /// </summary>
    [System.Serializable]
    public class ContinuousValueContainer<T, TAverageCalculator> : ContinuousValueContainer
        where T : struct
        where TAverageCalculator : class, IAverageCalculator<T>, new()
    {
        public List<T?> Values { get; private set; }

        public T? AverageValue { get; private set; }
        public T? RobustAverageValue { get; private set; }
        public T? SpreadValue { get; private set; }
        public T? SigmaValue { get; private set; }

        public int NumberValues => Values.Count;
        public int SizeForAverage { get; private set; }
        /// <summary>
        /// Counts the oldest readings left out of the statistics. For 10 readings with a window of
        /// 4 it gives 6, so only the last four count. A window of 0 or below gives 0, so all
        /// readings count. A window of 12 with 10 readings gives -2, which CalculateStatistics
        /// treats as too few readings.
        /// </summary>
        public int NumberValuesToSkip
        {
            get 
            {
                if (SizeForAverage <= 0) return 0;
                return Values.Count - SizeForAverage;
            }
        }

        /// <summary>
        /// One calculator per container, created with the object and reused for every
        /// recalculation.
        /// </summary>
        protected TAverageCalculator _averageCalculator = new TAverageCalculator();

        public ContinuousValueContainer(string identifier, MeasurementValueUnit unit = MeasurementValueUnit.None) : base(identifier, unit)
        {
            Values = new List<T?>();
        }

        public void AppendValue(T value)
        {
            Values.Add(value);
            CalculateStatistics();
        }

        /// <summary>
        /// A null argument is stored as a gap through AppendEmptyValue, which already recalculates,
        /// so the statistics are then computed a second time here with the same result.
        /// </summary>
        public void AppendValue(T? value)
        {
            if (value.HasValue)
            {
                Values.Add(value.Value);
            }
            else
            {
                AppendEmptyValue();
            }

            CalculateStatistics();
        }

        /// <summary>
        /// An empty sequence changes nothing and skips the recalculation. The argument is
        /// enumerated twice (Any, then foreach), so a lazily produced sequence runs twice.
        /// </summary>
        public void AppendValues(IEnumerable<T> values)
        {
            if (values.Any())
            {
                foreach (var value in values)
                {
                    Values.Add(value);
                }

                CalculateStatistics();
            }
        }

        /// <summary>
        /// Recalculates once at the end, plus once for each null item through AppendEmptyValue.
        /// </summary>
        public void AppendValues(IEnumerable<T?> values)
        {
            if (values.Any())
            {
                foreach (var value in values)
                {
                    if (value.HasValue)
                    {
                        Values.Add(value.Value);
                    }
                    else
                    {
                        AppendEmptyValue();
                    }
                }

                CalculateStatistics();
            }
        }

        public void AppendEmptyValue()
        {
            // The default of T? is null, so this adds a gap that keeps its place in Values and in
            // the window but that the calculator never sees.
            Values.Add(default);
            CalculateStatistics();
        }

        /// <summary>
        /// Only stores the size; the statistics take it into account from the next append. Zero or
        /// negative means all readings.
        /// </summary>
        public void SetSizeForAverage(int size)
        {
            SizeForAverage = size;
        }

        /// <summary>
        /// Clears the list, then appends. With an empty input, AppendValues returns early, so the
        /// statistics are not recalculated.
        /// </summary>
        public void SetValues(IEnumerable<T> values)
        {
            Values.Clear();
            AppendValues(values);
        }

        protected void CalculateStatistics()
        {
            // The statistics are cleared when there are no readings or when the window is larger
            // than the number of readings.
            if (Values.Any() && NumberValuesToSkip >= 0)
            {
                // This sequence is lazy, so each of the four calculator calls reruns the skip and
                // the null filter. If every reading in the window is null, the calculator gets an
                // empty sequence, and the result is whatever the calculator returns for that case.
                var valuesToConsider = Values.Skip(NumberValuesToSkip).Where(x => x.HasValue).Select(x => x.Value);

                UseCalculator(valuesToConsider);
            }
            else
            {
                ResetStatistics();
            }
        }

        private void UseCalculator(IEnumerable<T> values)
        {
            AverageValue = _averageCalculator.GetAverage(values);
            RobustAverageValue = _averageCalculator.GetRobustAverage(values);
            SpreadValue = _averageCalculator.GetSpread(values);
            SigmaValue = _averageCalculator.GetSigma(values);
        }

        /// <summary>
        /// Sets all four results to null, which is the default of a nullable type.
        /// </summary>
        private void ResetStatistics()
        {
            AverageValue = default;
            RobustAverageValue = default;
            SpreadValue = default;
            SigmaValue = default;
        }
    }

    /// <summary>
    /// Follows the same algorithm as the two-parameter class; only the spread and sigma results use
    /// T2, as given by IAverageCalculator&lt;T, T2&gt;.
    /// </summary>
    public class ContinuousValueContainer<T, T2, TAverageCalculator> : ContinuousValueContainer
        where T : struct
        where T2 : struct
        where TAverageCalculator : class, IAverageCalculator<T, T2>, new()
    {
        public List<T?> Values { get; private set; }

        public T? AverageValue { get; private set; }
        public T? RobustAverageValue { get; private set; }
        public T2? SpreadValue { get; private set; }
        public T2? SigmaValue { get; private set; }

        public int NumberValues => Values.Count;
        public int SizeForAverage { get; private set; }
        /// <summary>
        /// As in the two-parameter class: for example, a window of 3 with 5 readings skips 2, and a
        /// window of 6 with 5 readings gives -1, which clears the statistics.
        /// </summary>
        public int NumberValuesToSkip
        {
            get
            {
                if (SizeForAverage <= 0) return 0;
                return Values.Count - SizeForAverage;
            }
        }

        protected TAverageCalculator _averageCalculator = new TAverageCalculator();

        public ContinuousValueContainer(string identifier, MeasurementValueUnit unit = MeasurementValueUnit.None) : base(identifier, unit)
        { 
            Values = new List<T?>();
        }

        public void AppendValue(T value)
        {
            Values.Add(value);
            CalculateStatistics();
        }

        /// <summary>
        /// A null argument goes through AppendEmptyValue, which recalculates, and the statistics
        /// are then computed again here.
        /// </summary>
        public void AppendValue(T? value)
        {
            if (value.HasValue)
            {
                Values.Add(value.Value);
            }
            else
            {
                AppendEmptyValue();
            }

            CalculateStatistics();
        }

        public void AppendValues(IEnumerable<T> values)
        {
            if (values.Any())
            {
                foreach (var value in values)
                {
                    Values.Add(value);
                }

                CalculateStatistics();
            }
        }

        public void AppendValues(IEnumerable<T?> values)
        {
            if (values.Any())
            {
                foreach (var value in values)
                {
                    if (value.HasValue)
                    {
                        Values.Add(value.Value);
                    }
                    else
                    {
                        AppendEmptyValue();
                    }
                }

                CalculateStatistics();
            }
        }

        public void AppendEmptyValue()
        {
            Values.Add(default);
            CalculateStatistics();
        }

        public void SetSizeForAverage(int size)
        {
            SizeForAverage = size;
        }

        /// <summary>
        /// Clears, then appends; an empty input leaves the statistics as they were.
        /// </summary>
        public void SetValues(IEnumerable<T> values)
        {
            Values.Clear();
            AppendValues(values);
        }

        protected void CalculateStatistics()
        {
            if (Values.Any() && NumberValuesToSkip >= 0)
            {
                // Lazy, so it is re-evaluated by each calculator call; null gaps are dropped after
                // the window has been cut.
                var valuesToConsider = Values.Skip(NumberValuesToSkip).Where(x => x.HasValue).Select(x => x.Value);

                UseCalculator(valuesToConsider);
            }
            else
            {
                ResetStatistics();
            }
        }

        private void UseCalculator(IEnumerable<T> values)
        {
            AverageValue = _averageCalculator.GetAverage(values);
            RobustAverageValue = _averageCalculator.GetRobustAverage(values);
            SpreadValue = _averageCalculator.GetSpread(values);
            SigmaValue = _averageCalculator.GetSigma(values);
        }

        private void ResetStatistics()
        {
            AverageValue = default;
            RobustAverageValue = default;
            SpreadValue = default;
            SigmaValue = default;
        }
    }
}
