/*
 * Describes one interpretation rule: four enum keys (category, parameter, age group, measure
 * point) paired with a list of value ranges. The typed Equals compares the keys directly and the
 * range lists through CheckIfEqualContent, and the object overload forwards to it. GetHashCode
 * XORs the key values with the XOR of every range's hash, so range order does not change the hash.
 */
using System;
using System.Collections.Generic;

using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    [Serializable]
    public class InterpretationRangeConfiguration : IEquatable<InterpretationRangeConfiguration>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public InterpretationCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        public SkinTypeInterpretation Parameter { get; set; }

        /// <summary>
        /// Gets or sets the age group.
        /// </summary>
        public AgeGroup AgeGroup { get; set; }

        /// <summary>
        /// Gets or sets the physical measure point.
        /// </summary>
        public PhysicalMeasurePoint PhysicalMeasurePoint { get; set; }

        /// <summary>
        /// Gets or sets the ranges.
        /// </summary>
        public List<InterpretationValueRange<SkinTypeInterpretationRange>> Ranges { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Leaves Ranges null, which must be set before GetHashCode runs, because its loop
        /// enumerates the list.
        /// </summary>
        public InterpretationRangeConfiguration()
        {

        }

        public InterpretationRangeConfiguration(InterpretationCategory category, SkinTypeInterpretation parameter, AgeGroup ageGroup,
            PhysicalMeasurePoint physicalMeasurePoint,
            List<InterpretationValueRange<SkinTypeInterpretationRange>> ranges)
        {
            this.Category = category;
            this.Parameter = parameter;
            this.AgeGroup = ageGroup;
            this.PhysicalMeasurePoint = physicalMeasurePoint;
            this.Ranges = ranges;
        }

        #endregion Constructors

        #region Methods

        /// <inheritdoc />
        public bool Equals(InterpretationRangeConfiguration other)
        {
            // other must be non-null; the enum keys are cheap and are checked before the list
            // comparison.
            return this.Category == other.Category &&
                   this.Parameter == other.Parameter &&
                   this.AgeGroup == other.AgeGroup &&
                   this.PhysicalMeasurePoint == other.PhysicalMeasurePoint &&
                   this.Ranges.CheckIfEqualContent(other.Ranges);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var otherConfiguration = obj as InterpretationRangeConfiguration;
            // A null or non-matching object fails the cast and gives false; otherwise the typed
            // comparison runs from the other instance with this as argument.
            return otherConfiguration != null && otherConfiguration.Equals(this);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            int rangeHash = 0;
            foreach (var range in this.Ranges)
            {
                // XOR keeps the result independent of order, but two ranges with equal hashes
                // cancel, e.g. 5 ^ 5 gives 0.
                rangeHash = rangeHash ^ range.GetHashCode();
            }
            // With keys 1, 2, 4 and 0 and no ranges the hash is 1 ^ 2 ^ 4 ^ 0 ^ 0 = 7.
            return (int) this.Category ^ (int) this.Parameter ^ (int) this.AgeGroup ^ (int) this.PhysicalMeasurePoint ^ rangeHash;
        }

        #endregion Methods
    }
}
