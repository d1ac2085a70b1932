/*
 * Typed wrapper over InterpretationValueRange that exposes Identifier as TEnum and controls its
 * own serialization. Writing uses only the plain keys Minimum, Maximum, ValueInterval and
 * Identifier. Reading also accepts stored data whose keys are backing-field names prefixed with
 * "InterpretationValueRange+". For SkinTypeInterpretationRange the stored identifier is first read
 * as a string and mapped through EnumHelper, and it is read as the enum itself only when that
 * mapping yields null.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Helpers;
using System;
using System.Runtime.Serialization;

namespace CALLAREL.DataModel.Serializables.MeasurementInterpretation
{
    [Serializable]
    public class InterpretationValueRange<TEnum> : InterpretationValueRange, ISerializable where TEnum : Enum
    {
        /// <summary>
        /// Hides the base property; the getter casts the stored Enum, so a base Identifier of
        /// another enum type throws InvalidCastException.
        /// </summary>
        public new TEnum Identifier
        {
            get { return (TEnum)base.Identifier; }
            set { base.Identifier = value; }
        }

        #region Constructors
        public InterpretationValueRange(double minimum, double maximum, TEnum identifier, double valueInterval = 1) : base(minimum, maximum, identifier, valueInterval)
        {
            
        }
        #endregion

        #region Implemented ISerializable Members
        /// <summary>
        /// The name of the first entry alone decides the key layout: if it contains
        /// "k__BackingField", all four values are read from prefixed keys, otherwise from plain
        /// keys.
        /// </summary>
        private InterpretationValueRange(SerializationInfo info, StreamingContext context)
        {
            // Since the key names are inconsitent use the first available key as test
            bool identifierUpdatedFromString = false;
            var iterator = info.GetEnumerator();
            iterator.MoveNext();
            if (iterator.Current.Name.Contains("k__BackingField"))
            {
                this.Minimum = (double)info.GetValue("InterpretationValueRange+<Minimum>k__BackingField", typeof(double));
                this.Maximum = (double)info.GetValue("InterpretationValueRange+<Maximum>k__BackingField", typeof(double));
                this.ValueInterval = (double)info.GetValue("InterpretationValueRange+<ValueInterval>k__BackingField", typeof(double));
                // Only SkinTypeInterpretationRange first maps the identifier from a string; other
                // enum types read it as the enum itself.
                if (typeof(TEnum) == typeof(SkinTypeInterpretationRange)) // For new Skin Type Interpretation Range
                {
                    // The stored identifier is read as a string for the mapping; if the result is
                    // null, the flag stays false and the identifier is read a second time as TEnum
                    // below.
                    EnumHelper.UpdateSkinTypeInterpretationRange((string)info.GetValue("InterpretationValueRange+<Identifier>k__BackingField", typeof(string)), out SkinTypeInterpretationRange? skinType);
                    if (skinType != null)
                    {
                        // Assigned through base.Identifier because a SkinTypeInterpretationRange
                        // value cannot be given to the TEnum-typed property in generic code.
                        base.Identifier = (SkinTypeInterpretationRange)skinType;
                        identifierUpdatedFromString = true;
                    }
                }
                if (!identifierUpdatedFromString)
                {
                    this.Identifier = (TEnum)info.GetValue("InterpretationValueRange+<Identifier>k__BackingField", typeof(TEnum));
                }
            }
            else
            {
                // Backward compability for versions < 2.0.0-alpha
                this.Minimum = (double)info.GetValue("Minimum", typeof(double));
                this.Maximum = (double)info.GetValue("Maximum", typeof(double));
                this.ValueInterval = (double)info.GetValue("ValueInterval", typeof(double));
                if (typeof(TEnum) == typeof(SkinTypeInterpretationRange)) // For new Skin Type Interpretation Range
                {
                    // Same string-first mapping as in the prefixed branch, using the plain
                    // "Identifier" key.
                    EnumHelper.UpdateSkinTypeInterpretationRange((string)info.GetValue("Identifier", typeof(string)), out SkinTypeInterpretationRange? skinType);
                    if (skinType != null)
                    {
                        base.Identifier = (SkinTypeInterpretationRange)skinType;
                        identifierUpdatedFromString = true;
                    }
                }
                if (!identifierUpdatedFromString)
                {
                    this.Identifier = (TEnum)info.GetValue("Identifier", typeof(TEnum));
                }
            }
        }

        /// <summary>
        /// Always writes the plain keys, so data saved by this method is read back through the else
        /// branch.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Minimum", this.Minimum, typeof(double));
            info.AddValue("Maximum", this.Maximum, typeof(double));
            info.AddValue("ValueInterval", this.ValueInterval, typeof(double));
            info.AddValue("Identifier", this.Identifier, typeof(TEnum));
        }
        #endregion
    }
}
