/*
 * Timestamp contracts: a bare time stamp, and a generic form that adds a typed value.
 */
using System;

namespace CALLAREL.Standard.Containers
{
    public interface IValueTimeStamp
    {
        DateTime TimeStamp { get; }
    }

    public interface IValueTimeStamp<T> : IValueTimeStamp
    {
        T Value { get; }
    }
}
