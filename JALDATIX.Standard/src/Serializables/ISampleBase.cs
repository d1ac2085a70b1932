using System;

namespace JALDATIX.Standard.Serializables
{
  /// <summary>
  /// A sample of a measurement.
  /// </summary>
  public interface ISampleBase
  {
    DateTime TimeOfMeasurement { get; }
  }
}
