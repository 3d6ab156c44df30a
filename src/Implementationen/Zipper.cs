using System;
using System.IO;
using Ionic.Zip;

namespace Implementationen
{
  /// <summary>
  /// Packs the file Dateiname, or when it is empty the whole folder Verzeichnis, into one archive
  /// with the entries at its root; an existing archive of the same name is replaced.
  /// </summary>
  public class Zipper : IZipper
  {
    #region Implementation of IZipper

    public String Dateiname { get; set; }

    public String Verzeichnis { get; set; }

    public String Passwort { get; set; }

    public String Kommentar { get; set; }

    /// <summary>
    /// Dateiname with the extension .zip, or the folder's path plus .zip.
    /// </summary>
    public String ZipDateiName
    {
      get
      {
        if (!String.IsNullOrEmpty(Dateiname))
          return Path.ChangeExtension(Dateiname, ".zip");

        return Verzeichnis.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + ".zip";
      }
    }

    public CompressionMethod Kompressionsmethode { get; set; }

    public void Zippen()
    {
      var zipDateiName = ZipDateiName;

      using (var zipDatei = new ZipFile())
      {
        // Password and method apply to the entries added after they are set.
        if (!String.IsNullOrEmpty(Passwort))
          zipDatei.Password = Passwort;

        zipDatei.CompressionMethod = Kompressionsmethode;
        // Without compression level None, DotNetZip turns the method None back into Deflate.
        if (Kompressionsmethode == CompressionMethod.None)
          zipDatei.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
        zipDatei.Comment = Kommentar;

        if (!String.IsNullOrEmpty(Dateiname))
          zipDatei.AddFile(Dateiname, String.Empty);
        else
          zipDatei.AddDirectory(Verzeichnis, String.Empty);

        File.Delete(zipDateiName);
        zipDatei.Save(zipDateiName);
      }
    }

    #endregion
  }
}
