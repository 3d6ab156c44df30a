namespace GlobaleDefinitionen
{
  /// <summary>
  /// Result of the REST wrappers' calls.
  /// </summary>
  public class FehlerObjekt
  {
  }
}
