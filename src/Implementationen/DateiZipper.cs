/*
 * Configures an IZipper from its own properties and reports whether a zip archive appeared on
 * disk. PackeDatei and PackeVerzeichnis each clear the other source property and the result flag.
 * Each then throws on a null source and returns without packing on an empty one. Otherwise they
 * copy name, folder, password, comment and compression method to the zipper, call Zippen, and
 * check the zipper's ZipDateiName on disk.
 */
using System;
using System.IO;

namespace Implementationen
{
  public class DateiZipper : IDateiZipper
  {
    private readonly IZipper _Zipper;

    public DateiZipper()
      : this(new Zipper())
    { }

    public DateiZipper(IZipper zipper)
    {
      _Zipper = zipper;
      _Kompressionsmethode = Ionic.Zip.CompressionMethod.Deflate;
    }

    #region Implementation of IDateiZipper

    public string Kommantar { get; set; }

    public string Passwort { get; set; }

    public string Dateiname { get; set; }

    public string Verzeichnis { get; set; }

    public String ZipDateiName { get; private set; }

    public Boolean ArchiveErstellt { get; private set; }

    private Ionic.Zip.CompressionMethod _Kompressionsmethode;
    
    /// <summary>
    /// Maps between the library's compression enum and the numeric ZipKomprimierungsmethode values.
    /// Any method other than Deflate or BZip2 reads back as ZipNone, and any unknown number that is
    /// set selects no compression.
    /// </summary>
    public short Kompressionsmethode
    {
      get
      {
        switch (_Kompressionsmethode)
        {
          case Ionic.Zip.CompressionMethod.Deflate:
            return (int) ZipKomprimierungsmethode.ZipDeflate;
          case Ionic.Zip.CompressionMethod.BZip2:
            return (int) ZipKomprimierungsmethode.ZipBzip2;
        }

        return (int) ZipKomprimierungsmethode.ZipNone;
      }
      set
      {
        switch ((int) value)
        {
          case (int) ZipKomprimierungsmethode.ZipBzip2:
            _Kompressionsmethode = Ionic.Zip.CompressionMethod.BZip2;
            break;
          case (int) ZipKomprimierungsmethode.ZipDeflate:
            _Kompressionsmethode = Ionic.Zip.CompressionMethod.Deflate;
            break;
          default:
            _Kompressionsmethode = Ionic.Zip.CompressionMethod.None;
            break;
        }
      }
    }

    public void PackeDatei()
    {
      // Clearing Verzeichnis means the zipper receives only the file as its source.
      Verzeichnis = String.Empty;
      ArchiveErstellt = false;

      if (Dateiname == null)
        throw new ArgumentNullException();

      if (Dateiname == String.Empty)
        return;

      _Packe();
    }

    public void PackeVerzeichnis()
    {
      Dateiname = String.Empty;
      ArchiveErstellt = false;

      if (Verzeichnis == null)
        throw new ArgumentNullException();

      if (Verzeichnis == String.Empty)
        return;

      _Packe();
    }

    #endregion

    private void _Packe()
    {
      _SetzeEigenschaften();
      _Zipper.Zippen();
      _PruefeZipDatei();
    }

    private void _SetzeEigenschaften()
    {
      _Zipper.Dateiname = Dateiname;
      _Zipper.Verzeichnis = Verzeichnis;
      _Zipper.Passwort = Passwort;
      _Zipper.Kommentar = Kommantar;
      _Zipper.Kompressionsmethode = _Kompressionsmethode;
    }

    private void _PruefeZipDatei()
    {
      ZipDateiName = _Zipper.ZipDateiName;

      // If no file exists under that name, ArchiveErstellt stays false and ZipDateiName keeps the
      // zipper's full value.
      if (!File.Exists(ZipDateiName))
        return;

      ArchiveErstellt = true;

      var dateiInfo = new FileInfo(ZipDateiName);
      // On success only the bare file name is kept, so a result with a folder path becomes just
      // the name with its extension.
      ZipDateiName = dateiInfo.Name;
    }
  }
}
