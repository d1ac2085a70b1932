namespace JALDATIX.Standard.Serializables
{
  /// <summary>
  /// A measurement, a series of takes, with the configuration it is measured with.
  /// </summary>
  public interface IMeasurementBase
  {
    IProbeMeasurementConfiguration MeasurementConfiguration { get; set; }
  }
}
