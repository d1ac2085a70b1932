using CALLAREL.DataModel.Definitions.Enums;
using System;

namespace CALLAREL.Standard.Containers
{
    /// <summary>
    /// container for a value and the timestamp when measured
    /// </summary>
    public class ValueTimeStamp<T> : IValueTimeStamp<T>, IValueTimeStamp
    {
        /// <summary>
        /// timestamp when value is measured
        /// </summary>
        public DateTime TimeStamp { get; internal set; }
        /// <summary>
        /// measured value
        /// </summary>
        public T Value { get; internal set; }
        /// <summary>
        /// constructor with both elements
        /// </summary>
        public ValueTimeStamp(DateTime stamp, T value)
        {
            TimeStamp = stamp;
            Value = value;
        }
    }

    /// <summary>
    /// measured value together with the point it was measured at; setters are internal, so outside
    /// this assembly values are only set through the constructor
    /// </summary>
    public class HistoryValueTimeStamp<T> : ValueTimeStamp<T>
    {
        public PhysicalMeasurePoint MeasurePoint { get; internal set; }
        public Enum Identifier { get; internal set; }
        /// <summary>
        /// numeric code matching the extracted value (available for backward compatibility)
        /// </summary>
        public int? Code { get; internal set; }
       
        /// <summary>
        /// identifier and code are optional and stay null when omitted, so a missing code is told
        /// apart from zero
        /// </summary>
        public HistoryValueTimeStamp(DateTime stamp, T value, PhysicalMeasurePoint measurePoint, Enum identifier = null, int? code = null) : base(stamp,value)
        {
            MeasurePoint = measurePoint;
            Identifier = identifier;
            Code = code;
        }
    }
}
