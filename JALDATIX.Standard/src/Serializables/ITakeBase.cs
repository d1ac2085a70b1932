using System;

namespace JALDATIX.Standard.Serializables
{
  /// <summary>
  /// A take of a measurement.
  /// </summary>
  public interface ITakeBase
  {
    DateTime TimeOfMeasurement { get; }
  }
}
