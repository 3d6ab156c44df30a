/*
 * Checks DateiZipper end to end. Each test writes source files into its temp folder, runs
 * PackeDatei or PackeVerzeichnis, and then reopens the resulting archive with DotNetZip. It checks
 * the archive's comment, entry names, compression method, password protection and content. The
 * last test covers sources that are empty or not set.
 */
using System;
using System.IO;
using System.Linq;
using Implementationen;
using Ionic.Zip;
using Xunit;

namespace ElvoNex.Tests
{
  public class ZipTests : TempVerzeichnis
  {
    /// <summary>
    /// Extracts one entry into memory and decodes it as UTF-8. With a wrong password, DotNetZip
    /// throws BadPasswordException; a null password suits unencrypted entries.
    /// </summary>
    private static string _LeseEintrag(ZipFile archiv, string name, string passwort = null)
    {
      using (var ms = new MemoryStream())
      {
        archiv[name].ExtractWithPassword(ms, passwort);
        return System.Text.Encoding.UTF8.GetString(ms.ToArray());
      }
    }

    [Fact]
    public void PackeDatei_MitPasswortKommentarUndMethode()
    {
      File.WriteAllText(_Pfad("export.csv"), "inhalt");
      IDateiZipper zipper = new DateiZipper
      {
        Dateiname = _Pfad("export.csv"),
        Passwort = "geheim",
        Kommantar = "Kommentar",
        Kompressionsmethode = (short)ZipKomprimierungsmethode.ZipBzip2
      };

      zipper.PackeDatei();

      Assert.True(zipper.ArchiveErstellt);
      // ZipDateiName holds only the name, with the .csv extension swapped for .zip, while the
      // archive itself is written beside the source.
      Assert.Equal("export.zip", zipper.ZipDateiName);
      Assert.Equal((short)ZipKomprimierungsmethode.ZipBzip2, zipper.Kompressionsmethode);
      using (var archiv = ZipFile.Read(_Pfad("export.zip")))
      {
        Assert.Equal("Kommentar", archiv.Comment);
        Assert.Equal(new[] { "export.csv" }, archiv.EntryFileNames);
        Assert.Equal(CompressionMethod.BZip2, archiv["export.csv"].CompressionMethod);
        Assert.Throws<BadPasswordException>(() => _LeseEintrag(archiv, "export.csv", "falsch"));
        Assert.Equal("inhalt", _LeseEintrag(archiv, "export.csv", "geheim"));
      }
    }

    [Fact]
    public void PackeDatei_ErsetztVorhandenesArchiv_OhnePasswortUndKompression()
    {
      File.WriteAllText(_Pfad("a.txt"), "alt");
      // The test expects this value to end up as ZipNone, checked after the second run.
      var zipper = new DateiZipper { Dateiname = _Pfad("a.txt"), Kompressionsmethode = 7 };
      zipper.PackeDatei();
      File.WriteAllText(_Pfad("a.txt"), "neu");
      zipper.Dateiname = _Pfad("a.txt");

      // The second run targets the same archive path, so the old archive must be replaced: the
      // entry must read "neu", not "alt".
      zipper.PackeDatei();

      Assert.Equal((short)ZipKomprimierungsmethode.ZipNone, zipper.Kompressionsmethode);
      using (var archiv = ZipFile.Read(_Pfad("a.zip")))
      {
        Assert.Equal(CompressionMethod.None, archiv["a.txt"].CompressionMethod);
        Assert.Equal("neu", _LeseEintrag(archiv, "a.txt"));
      }
    }

    [Fact]
    public void PackeVerzeichnis_LegtDieDateienAnDieWurzel()
    {
      Directory.CreateDirectory(_Pfad("ordner"));
      File.WriteAllText(_Pfad("ordner", "eins.txt"), "1");
      File.WriteAllText(_Pfad("ordner", "zwei.txt"), "2");
      // The archive is named after the folder, and the entries sit at the archive root without the
      // "ordner" prefix.
      var zipper = new DateiZipper { Dateiname = _Pfad("ordner", "eins.txt"), Verzeichnis = _Pfad("ordner") + Path.DirectorySeparatorChar };

      zipper.PackeVerzeichnis();

      Assert.True(zipper.ArchiveErstellt);
      Assert.Equal("ordner.zip", zipper.ZipDateiName);
      // After PackeVerzeichnis, Dateiname is left empty.
      Assert.Equal("", zipper.Dateiname);
      using (var archiv = ZipFile.Read(_Pfad("ordner.zip")))
        Assert.Equal(new[] { "eins.txt", "zwei.txt" }, archiv.EntryFileNames.OrderBy(n => n));
    }

    [Fact]
    public void Packe_OhneQuelle()
    {
      // An empty file name produces no archive and no exception, while an unset one throws
      // ArgumentNullException in both pack methods.
      var zipper = new DateiZipper { Dateiname = "" };
      zipper.PackeDatei();
      Assert.False(zipper.ArchiveErstellt);

      Assert.Throws<ArgumentNullException>(() => new DateiZipper().PackeDatei());
      Assert.Throws<ArgumentNullException>(() => new DateiZipper().PackeVerzeichnis());
    }
  }
}
