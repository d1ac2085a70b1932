namespace JALDATIX.Standard.Serializables
{
  /// <summary>
  /// The session a measurement belongs to.
  /// </summary>
  public interface ISession
  {
  }
}
