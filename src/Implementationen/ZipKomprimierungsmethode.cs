namespace Implementationen
{
  /// <summary>
  /// Compression methods offered by IDateiZipper.Kompressionsmethode.
  /// </summary>
  public enum ZipKomprimierungsmethode
  {
    ZipNone,
    ZipDeflate,
    ZipBzip2
  }
}
