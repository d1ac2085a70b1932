/*
 * Interprets one measured value against an ordered list of value ranges, each tagged with an enum
 * identifier. The constructor copies the ranges and takes Minimum and Maximum from the first and
 * last range. SetValue stores a value, picks the identifier of the range it falls in as
 * CurrentInterpretation and raises the change events. The position methods map the value and the
 * ideal interpretation onto 0 to 1, either linearly or with an equal share per range, and
 * GetEvaluationValue turns their distance into a score. Binary serialization writes plain member
 * names and reads two key layouts, migrating stored skin-type enum values.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CALLAREL.DataModel.Serializables.MeasurementInterpretation
{
    [System.Serializable]
    public class MeasurementInterpretationRange : ISerializable
    {
        /// <summary>
        /// Value changed.
        /// </summary>
        [field: System.NonSerialized]
        public event EventHandler ValueChanged;

        /// <summary>
        /// CurrentInterpretation changed.
        /// </summary>
        [field: System.NonSerialized]
        public event EventHandler CurrentInterpretationChanged;

        /// <summary>
        /// Bool that determines if the value equivalent for the ranges should be displayed or not.
        /// </summary>
        [JsonIgnore]
        public bool IsValueHidden { get; internal set; }

        [JsonIgnore]
        public bool IsRangeStrict { get; internal set; }

        /// <summary>
        /// Interpetation that should ideally be present.
        /// </summary>
        [JsonIgnore]
        public System.Enum IdealInterpretation { get; internal set; }

        /// <summary>
        /// Position of the IdealInterpretation inside of its range from 0 to 1.
        /// Is used to narrow down the most accurate comparison of two neighboring ranges using interpolation.
        /// </summary>
        [JsonIgnore]
        public IdealInterpretationPosition IdealInterpretationPosition { get; internal set; }

        /// <summary>
        /// Any enum type can be stored here; when it is the SkinTypeInterpretation member
        /// PoresCombined, deserialization forces IsValueHidden on.
        /// </summary>
        public System.Enum Identifier { get; internal set; }

        public PhysicalMeasurePoint PhysicalMeasurePoint { get; internal set; }

        /// <summary>
        /// Expected in ascending order: the first range's Minimum and the last range's Maximum
        /// become Minimum and Maximum, and GetCurrentInterpretation treats the first and last
        /// ranges as open-ended.
        /// </summary>
        public List<InterpretationValueRange> Ranges { get; internal set; }

        /// <summary>
        /// Null means no measurement; the interpretation then becomes null and the value-position
        /// methods return 0.
        /// </summary>
        public double? Value { get; internal set; }

        public ValueUnit? Unit { get; internal set; }

        /// <summary>
        /// Set from the ranges only in the constructor, or restored by deserialization; a later
        /// change to Ranges does not update Minimum or Maximum.
        /// </summary>
        public double Minimum { get; internal set; }

        public double Maximum { get; internal set; }

        /// <summary>
        /// Null while no value is set or when no range accepts the value; it is recomputed only by
        /// SetValue, so a newly constructed instance starts with null.
        /// </summary>
        public System.Enum CurrentInterpretation { get; internal set; }

        public MeasurementInterpretationRange(IEnumerable<InterpretationValueRange> ranges, System.Enum identifier, PhysicalMeasurePoint physicalMeasurePoint, System.Enum idealInterpretation, IdealInterpretationPosition idealInterpretationPosition, ValueUnit? unit = null, bool isValueHidden = false, bool isRangeStrict = true)
        {
            // The elements are copied into a new list, so later changes to the caller's collection
            // do not affect this instance.
            this.Ranges = new List<InterpretationValueRange>(ranges);
            this.Identifier = identifier;
            this.PhysicalMeasurePoint = physicalMeasurePoint;
            this.IdealInterpretation = idealInterpretation;
            this.IdealInterpretationPosition = idealInterpretationPosition;
            this.Unit = unit;
            this.IsValueHidden = isValueHidden;
            this.IsRangeStrict = isRangeStrict;

            // Must run after Ranges is assigned, because it reads the first and last range.
            this.HandleRangesChanged();
        }

        /// <summary>
        /// Sets the current value and updates the current interpretation.
        /// </summary>
        /// <param name="value">Value to update with.</param>
        public void SetValue(double? value)
        {
            // The interpretation is updated before ValueChanged fires, so its handlers see the new
            // CurrentInterpretation; CurrentInterpretationChanged, when raised, comes first.
            this.Value = value;
            this.CheckCurrentInterpretation();
            this.OnValueChanged();
        }

        /// <summary>
        /// Check if the current interpretation should still be valid, otherwise change it.
        /// </summary>
        private void CheckCurrentInterpretation()
        {
            var newInterp = this.GetCurrentInterpretation();
            if (newInterp != this.CurrentInterpretation)
            {
                this.CurrentInterpretation = newInterp;
                this.OnCurrentInterpretationChanged();
            }
        }

        /// <summary>
        /// Handles changes in the ranges array.
        /// </summary>
        private void HandleRangesChanged()
        {
            // Example: ranges 0–10, 10–20, 20–30 give Minimum 0 and Maximum 30; null or empty
            // ranges give 0 for both.
            if (this.Ranges != null && this.Ranges.Count > 0)
            {
                this.Minimum = this.Ranges.First().Minimum;
                this.Maximum = this.Ranges.Last().Maximum;
            }
            else
            {
                this.Minimum = 0.00;
                this.Maximum = 0.00;
            }
        }

        /// <summary>
        /// Invokes the onValueChanged event.
        /// </summary>
        private void OnValueChanged()
        {
            // The null-conditional call matters because the event fields are not serialized and
            // have no subscribers after deserialization.
            this.ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Invokes the onCurrentInterpretationChanged event.
        /// </summary>
        private void OnCurrentInterpretationChanged()
        {
            this.CurrentInterpretationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Determines the interpretation the current value of this class.
        /// </summary>
        /// <returns>Enum indicating the result of the interpretation.</returns>
        private System.Enum GetCurrentInterpretation()
        {
            if (!this.Value.HasValue)
            {
                return null;
            }

            if (this.Ranges is not null)
            {
                // Ranges are tested in order and the first match wins. The first range also takes
                // every value below it and the last range every value above it; e.g. with A 0–10,
                // B 10–20, C 20–30, a value of -5 gives A, 15 gives B and 35 gives C. Exact
                // boundary handling is decided by the InterpretationValueRange checks.
                foreach (var range in this.Ranges)
                {

                    // Check first range
                    if (range.Equals(this.Ranges.First()))
                    {
                        if (!range.IsValueWithinOrSmaller(this.Value.Value))
                        {
                            // A value above the first range moves on; with a single range the
                            // last-range test is never reached for it, because continue skips it.
                            continue;
                        }
                        else
                        {
                            return range.Identifier;
                        }
                    }

                    // Last Range
                    if (range.Equals(this.Ranges.Last()))
                    {
                        if (!range.IsValueWithinOrBigger(this.Value.Value))
                        {
                            continue;
                        }
                        else
                        {
                            return range.Identifier;
                        }
                    }

                    // Midrangers
                    if (range.IsValueWithin(this.Value.Value))
                    {
                        return range.Identifier;
                    }
                }
            }

            // Reached when Ranges is null or no range accepts the value.
            return null;
        }

        /// <summary>
        /// Method that calculates the relative (0 - 1) position of the current value within the ranges.
        /// 
        /// NOTE: This function assumes that the ranges are ideally equally distributed; the result may be skewed for badly distributed ranges.
        /// </summary>
        /// <returns>Relative position in range.</returns>
        public double GetRelativePositionOfValueInRange()
        {
            if (!this.Value.HasValue)
            {
                return 0.00;
            }

            // Linear position over Minimum to Maximum: with Minimum 0 and Maximum 30, a value of
            // 15 gives 0.5. Values below Minimum are clamped to 0, while values above Maximum give
            // results above 1.
            double totalRangeLength = this.Maximum - this.Minimum;
            double relValue = this.Value.Value - this.Minimum;
            if (relValue < 0.00) 
            {
                relValue = 0.00; // Edge cases like race conditions will lead to negative values, resulting in a skin level smaller than 1.
            }
            return (1.00 / totalRangeLength) * relValue;
        }

        /// <summary>
        /// Method that calculates the 0 - 1 position of the current value within the ranges.
        /// </summary>
        public double GetUniformRelativePositionOfValueInRange()
        {
            if (!this.Value.HasValue)
            {
                return 0.00;
            }

            double currentValue = this.Value.Value;
            double relativePositionInRange = 0.00;
            int index;

            // Check which range the current value is inside of.
            for (index = 0; index < this.Ranges.Count; index++)
            {
                var range = this.Ranges[index];
                // Inside a range the value takes the fraction of that range it covers, e.g. 35 in
                // 20–50 gives 0.5.
                if (range.IsValueWithin(currentValue))
                {
                    // This is the current range.
                    relativePositionInRange = (1.00 / (range.Maximum - range.Minimum) * (currentValue - range.Minimum));
                    break;
                }
                else if (currentValue < range.Minimum)
                {
                    // Below this range, so the value is placed at the start of its share.
                    break;
                }
            }

            // Each range gets an equal 1/n share regardless of its width, and index counts the
            // shares below the value. Example: ranges 0–10, 10–20, 20–50 and value 35 give (1/3)·2
            // + (1/3)·0.5 ≈ 0.833. A value above every range leaves index at n and gives 1.0; a
            // value below the first range gives 0.
            double relOneRange = 1.00 / this.Ranges.Count;
            relativePositionInRange = (relOneRange * index) + (relOneRange * relativePositionInRange);
            
            return relativePositionInRange;
        }

        /// <summary>
        /// Returns the uniform relative position of the ideal interpretation.
        /// </summary>
        public double GetUniformRelativePositionOfIdealInterpretation()
        {
            double relativePositionInRange = 0.00;
            int index;

            // Check which range the ideal interpretation is inside of.
            for (index = 0; index < this.Ranges.Count; index++)
            {
                // The range whose Identifier equals IdealInterpretation is used, with the ideal
                // placed at the start, middle or end of its share (Low 0, Mid 0.5, High 1); any
                // other position value leaves 0.
                if (this.Ranges[index].Identifier.Equals(this.IdealInterpretation))
                {
                    switch (this.IdealInterpretationPosition)
                    {
                        case IdealInterpretationPosition.Low:
                            {
                                relativePositionInRange = 0.00;
                                break;
                            }
                        case IdealInterpretationPosition.Mid:
                            {
                                relativePositionInRange = 0.50;
                                break;
                            }
                        case IdealInterpretationPosition.High:
                            {
                                relativePositionInRange = 1.00;
                                break;
                            }
                    }
                    break;
                }
            }

            // Example: 4 ranges and the ideal in index 1 with Mid give 0.25 + 0.125 = 0.375. If no
            // identifier matches, index ends at n and the result is 1.0.
            double relOneRange = 1.00 / this.Ranges.Count;
            relativePositionInRange = (relOneRange * index) + (relOneRange * relativePositionInRange);
            
            return relativePositionInRange;
        }

        /// <summary>
        /// Returns the uniform lower limit of the ideal interpretation.
        /// </summary>
        public double GetUniformLowerLimitOfIdealInterpretation()
        {
            for (int i = 0; i < this.Ranges.Count; i++)
            {
                if (this.Ranges[i].Identifier.Equals(this.IdealInterpretation))
                {
                    // Lower edge of the ideal range's equal share, e.g. index 1 of 4 ranges gives
                    // 0.25; 0 when no range matches.
                    return (1.00 / this.Ranges.Count) * i;
                }
            }

            return 0.00;
        }

        /// <summary>
        /// Returns the uniform upper limit of the ideal interpretation.
        /// </summary>
        public double GetUniformUpperLimitOfIdealInterpretation()
        {
            for (int i = 0; i < this.Ranges.Count; i++)
            {
                if (this.Ranges[i].Identifier.Equals(this.IdealInterpretation))
                {
                    // Upper edge of that share, e.g. index 1 of 4 gives 0.5; 0 when no range
                    // matches, so lower and upper limits both read 0 then.
                    return (1.00 / this.Ranges.Count) * (i + 1);
                }
            }

            return 0.00;
        }

        /// <summary>
        /// Scores how close the value lies to the ideal on the uniform 0 to 1 scale: 1 at the
        /// ideal, falling linearly to 0 at the farther end. max is the larger distance from the
        /// ideal to either end and normalises the distance. Example: ideal 0.375 gives max 0.625; a
        /// value position of 0.833 gives distance 0.458 and score 1 − 0.458/0.625 ≈ 0.267.
        /// </summary>
        public double GetEvaluationValue()
        {
            double relIdeal = this.GetUniformRelativePositionOfIdealInterpretation();

            double distance = 0.00;
            double score = 0.00;

            double max = Math.Max(relIdeal, 1.00 - relIdeal);
            distance = Math.Abs(relIdeal - (this.GetUniformRelativePositionOfValueInRange()));
            score = Math.Abs(1 - (1 / max) * distance);

            return score;
        }

        #region ISerializable
        /// <summary>
        /// Deserialization constructor used by the formatter for ISerializable types. It restores
        /// Minimum, Maximum and CurrentInterpretation as stored rather than deriving them from
        /// Ranges and Value.
        /// </summary>
        private MeasurementInterpretationRange(SerializationInfo info, StreamingContext context)
        {
            var iterator = info.GetEnumerator();

            iterator.MoveNext();
            // A first entry named like <IsValueHidden>k__BackingField marks data keyed by
            // auto-property backing-field names; otherwise the plain names that GetObjectData
            // writes are expected.
            if (iterator.Current.Name.Contains("k__BackingField"))
            {
                this.IsValueHidden = (bool)info.GetValue("<IsValueHidden>k__BackingField", typeof(bool));
                this.IsRangeStrict = (bool)info.GetValue("<IsRangeStrict>k__BackingField", typeof(bool));
                this.IdealInterpretationPosition = (IdealInterpretationPosition)info.GetValue("<IdealInterpretationPosition>k__BackingField", typeof(IdealInterpretationPosition));
                this.PhysicalMeasurePoint = (PhysicalMeasurePoint)info.GetValue("<PhysicalMeasurePoint>k__BackingField", typeof(PhysicalMeasurePoint));
                this.Ranges = (List<InterpretationValueRange>)info.GetValue("<Ranges>k__BackingField", typeof(List<InterpretationValueRange>));
                this.Value = (double?)info.GetValue("<Value>k__BackingField", typeof(double?));
                this.Unit = (ValueUnit?)info.GetValue("<Unit>k__BackingField", typeof(ValueUnit?));
                this.Minimum = (double)info.GetValue("<Minimum>k__BackingField", typeof(double));
                this.Maximum = (double)info.GetValue("<Maximum>k__BackingField", typeof(double));

                // There is no nice way to do that, unfortunately, since this is a lost cause.
                if (this.TryUpdateSkinTypeInterpretationRange(info, "<Identifier>k__BackingField", out var newIdentifierTypeInterpretationRange))
                {
                    this.Identifier = (System.Enum)newIdentifierTypeInterpretationRange;
                }
                else if (this.TryUpdateSkinTypeInterpretation(info, "<Identifier>k__BackingField", out var newIdentifierTypeInterpretation))
                {
                    this.Identifier = (System.Enum)newIdentifierTypeInterpretation;
                }
                else
                {
                    this.Identifier = (System.Enum)info.GetValue("<Identifier>k__BackingField", typeof(System.Enum));
                }

                if (this.TryUpdateSkinTypeInterpretationRange(info, "<CurrentInterpretation>k__BackingField", out var newCurrentInterpretationTypeInterpretationRange))
                {
                    this.CurrentInterpretation = (System.Enum)newCurrentInterpretationTypeInterpretationRange;
                }
                else if (this.TryUpdateSkinTypeInterpretation(info, "<CurrentInterpretation>k__BackingField", out var newCurrentInterpretationTypeInterpretation))
                {
                    this.CurrentInterpretation = (System.Enum)newCurrentInterpretationTypeInterpretation;
                }
                else
                {
                    this.CurrentInterpretation = (System.Enum)info.GetValue("<CurrentInterpretation>k__BackingField", typeof(System.Enum));
                }

                if (this.TryUpdateSkinTypeInterpretationRange(info, "<IdealInterpretation>k__BackingField", out var newIdealInterpretationTypeInterpretationRange))
                {
                    this.IdealInterpretation = (System.Enum)newIdealInterpretationTypeInterpretationRange;
                }
                else if (this.TryUpdateSkinTypeInterpretation(info, "<IdealInterpretation>k__BackingField", out var newIdealInterpretationTypeInterpretation))
                {
                    this.IdealInterpretation = (System.Enum)newIdealInterpretationTypeInterpretation;
                }
                else
                {
                    this.IdealInterpretation = (System.Enum)info.GetValue("<IdealInterpretation>k__BackingField", typeof(System.Enum));
                }
            }
            else
            {
                // New mixture for quick and dirty database update.
                this.IsValueHidden = (bool)info.GetValue("IsValueHidden", typeof(bool));
                this.IsRangeStrict = (bool)info.GetValue("IsRangeStrict", typeof(bool));
                this.IdealInterpretationPosition = (IdealInterpretationPosition)info.GetValue("IdealInterpretationPosition", typeof(IdealInterpretationPosition));
                this.PhysicalMeasurePoint = (PhysicalMeasurePoint)info.GetValue("PhysicalMeasurePoint", typeof(PhysicalMeasurePoint));
                this.Ranges = (List<InterpretationValueRange>)info.GetValue("Ranges", typeof(List<InterpretationValueRange>));
                this.Value = (double?)info.GetValue("Value", typeof(double?));
                this.Unit = (ValueUnit?)info.GetValue("Unit", typeof(ValueUnit?));
                this.Minimum = (double)info.GetValue("Minimum", typeof(double));
                this.Maximum = (double)info.GetValue("Maximum", typeof(double));

                // There is no nice way to do that, unfortunately, since this is a lost cause.
                if (this.TryUpdateSkinTypeInterpretationRange(info, "Identifier", out var newIdentifierTypeInterpretationRange))
                {
                    this.Identifier = (System.Enum)newIdentifierTypeInterpretationRange;
                }
                else if (this.TryUpdateSkinTypeInterpretation(info, "Identifier", out var newIdentifierTypeInterpretation))
                {
                    this.Identifier = (System.Enum)newIdentifierTypeInterpretation;
                }
                else
                {
                    this.Identifier = (System.Enum)info.GetValue("Identifier", typeof(System.Enum));
                }

                if (this.TryUpdateSkinTypeInterpretationRange(info, "CurrentInterpretation", out var newCurrentInterpretationTypeInterpretationRange))
                {
                    this.CurrentInterpretation = (System.Enum)newCurrentInterpretationTypeInterpretationRange;
                }
                else if (this.TryUpdateSkinTypeInterpretation(info, "CurrentInterpretation", out var newCurrentInterpretationTypeInterpretation))
                {
                    this.CurrentInterpretation = (System.Enum)newCurrentInterpretationTypeInterpretation;
                }
                else
                {
                    this.CurrentInterpretation = (System.Enum)info.GetValue("CurrentInterpretation", typeof(System.Enum));
                }

                if (this.TryUpdateSkinTypeInterpretationRange(info, "IdealInterpretation", out var newIdealInterpretationTypeInterpretationRange))
                {
                    this.IdealInterpretation = (System.Enum)newIdealInterpretationTypeInterpretationRange;
                }
                else if (this.TryUpdateSkinTypeInterpretation(info, "IdealInterpretation", out var newIdealInterpretationTypeInterpretation))
                {
                    this.IdealInterpretation = (System.Enum)newIdealInterpretationTypeInterpretation;
                }
                else
                {
                    this.IdealInterpretation = (System.Enum)info.GetValue("IdealInterpretation", typeof(System.Enum));
                }
            }

            var identifier = this.Identifier;

            if (identifier is SkinTypeInterpretation ide)
            {
                // After either layout, a SkinTypeInterpretation identifier of PoresCombined forces
                // IsValueHidden to true; any other identifier keeps the stored flag.
                this.IsValueHidden = ide == SkinTypeInterpretation.PoresCombined || this.IsValueHidden;
            }
        }

        /// <summary>
        /// Always writes the plain key names, so data written here is read through the second
        /// branch of the constructor. The events are not written, and Minimum, Maximum and
        /// CurrentInterpretation are stored as they are.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("IsValueHidden", this.IsValueHidden, typeof(bool));
            info.AddValue("IsRangeStrict", this.IsRangeStrict, typeof(bool));
            info.AddValue("IdealInterpretation", this.IdealInterpretation, typeof(System.Enum));
            info.AddValue("IdealInterpretationPosition", this.IdealInterpretationPosition, typeof(IdealInterpretationPosition));
            info.AddValue("Identifier", this.Identifier, typeof(System.Enum));
            info.AddValue("PhysicalMeasurePoint", this.PhysicalMeasurePoint, typeof(PhysicalMeasurePoint));
            info.AddValue("Ranges", this.Ranges, typeof(List<InterpretationValueRange>));
            info.AddValue("Value", this.Value, typeof(double?));
            info.AddValue("Unit", this.Unit, typeof(ValueUnit?));
            info.AddValue("Minimum", this.Minimum, typeof(double));
            info.AddValue("Maximum", this.Maximum, typeof(double));
            info.AddValue("CurrentInterpretation", this.CurrentInterpretation, typeof(System.Enum));
        }
        #endregion

        /// <summary>
        /// Method that tries to update a SkinTypeInterpretationRange serialization parameter.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="propertyNameToCheck">Property name to check.</param>
        /// <param name="newValue">Reference of the parsed new value.</param>
        /// <returns>True, if was possible to update, otherwise false.</returns>
        private bool TryUpdateSkinTypeInterpretationRange(SerializationInfo info, string propertyNameToCheck, out object newValue)
        {
            // The entries are scanned so that the stored type, not just the key, can be checked; a
            // match needs both the given name and a stored type of SkinTypeInterpretationRange.
            newValue = null;

            // Check if has the previous value stored.
            bool hasPreviousValue = false;
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == propertyNameToCheck && entry.ObjectType == typeof(SkinTypeInterpretationRange))
                {
                    hasPreviousValue = true;
                }
            }

            // Without a matching entry the method returns false at once. Otherwise the stored
            // value is read as a string and passed to EnumHelper, whose nullable result's Value
            // becomes newValue on success; false from either step lets the caller try the next
            // option.
            if (!hasPreviousValue)
            {
                return false;
            }

            // Try to update the value.
            if (EnumHelper.UpdateSkinTypeInterpretationRange((string)info.GetValue(propertyNameToCheck, typeof(string)), out var newSkinTypeInterpretationRange))
            {
                newValue = newSkinTypeInterpretationRange.Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method that tries to update a SkinTypeInterpretation serialization parameter.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="propertyNameToCheck">Property name to check.</param>
        /// <param name="newValue">Reference of the parsed new value.</param>
        /// <returns>True, if was possible to update, otherwise false.</returns>
        private bool TryUpdateSkinTypeInterpretation(SerializationInfo info, string propertyNameToCheck, out object newValue)
        {
            // Same steps as TryUpdateSkinTypeInterpretationRange, but matching entries stored as
            // SkinTypeInterpretation and converting them through
            // EnumHelper.UpdateSkinTypeInterpretation.
            newValue = null;

            // Check if has the previous value stored.
            bool hasPreviousValue = false;
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == propertyNameToCheck && entry.ObjectType == typeof(SkinTypeInterpretation))
                {
                    hasPreviousValue = true;
                }
            }

            if (!hasPreviousValue)
            {
                return false;
            }

            // Try to update the value.
            if (EnumHelper.UpdateSkinTypeInterpretation((string)info.GetValue(propertyNameToCheck, typeof(string)), out var newSkinTypeInterpretation))
            {
                newValue = newSkinTypeInterpretation.Value;
                return true;
            }

            return false;
        }
    }
}
