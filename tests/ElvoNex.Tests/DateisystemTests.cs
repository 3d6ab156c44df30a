/*
 * Exercises the file and folder helpers through their interfaces, inside a temporary folder. File
 * tests cover reading, writing, appending, copying, moving over a read-only target, temp files,
 * modified-time filters, unzipping and drive information. Folder tests cover listing with patterns
 * and sorting, deleting, path parts and system folders. The Windows folder test clears SystemRoot
 * and WinDir, which affects the whole process, and clears WinDir again at the end.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
  public class DateisystemTests : TempVerzeichnis
  {
    private readonly IDateiBasisOperationen _Datei = new DateiBasisOperationen();
    private readonly IVerzeichnisBasisOperationen _Ordner = new VerzeichnisBasisOperationen();

    [Fact]
    public void DateiBasisOperationen_KopierenLesenSchreibenLoeschen()
    {
      var a = _Pfad("a.txt");
      var b = _Pfad("b.txt");

      _Datei.SchreibeStringInDatei(a, "hallo");
      // With an explicit UTF-8 encoding, "ä" reads back unchanged.
      _Datei.SchreibeStringInDatei(b, "ä", Encoding.UTF8);
      Assert.Equal("ä", _Datei.LeseDateiAus(b));
      // Copying over the existing b.txt replaces its content with "hallo".
      _Datei.DateiKopieren(a, b);
      Assert.True(_Datei.ExistiertDieDateiImVerzeichnis(_Verzeichnis, "b.txt"));
      // LeseDatei returns an open reader, which the caller disposes.
      using (var leser = _Datei.LeseDatei(b))
        Assert.Equal("hallo", leser.ReadToEnd());

      _Datei.SchreibeByteArrayInDatei(a, new byte[] { 1 });
      _Datei.SchreibeUndFuegeByteArrayInDatei(a, new byte[] { 2 });
      // Appending to a missing file creates it.
      _Datei.SchreibeUndFuegeByteArrayInDatei(_Pfad("neu.bin"), new byte[] { 3 });
      Assert.Equal(new byte[] { 1, 2 }, _Datei.LeseDateiBytes(a));
      Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(_Pfad("neu.bin")));

      _Datei.DateiLoeschen(a);
      Assert.False(_Datei.ExistiertDieDatei(a));
      // The extension is given without a dot, and the returned path carries the new one.
      Assert.Equal(_Pfad("b.csv"), _Datei.AendereDateiExtension(b, "csv"));
    }

    [Fact]
    public void DateiBasisOperationen_VerschiebtUeberSchreibgeschuetztesZiel()
    {
      File.WriteAllText(_Pfad("quelle"), "neu");
      File.WriteAllText(_Pfad("ziel"), "alt");
      File.SetAttributes(_Pfad("ziel"), FileAttributes.ReadOnly);

      // The read-only flag on the target does not stop the move: the source is gone and the target
      // holds the new text.
      _Datei.DateiVerschieben(_Pfad("quelle"), _Pfad("ziel"));

      Assert.False(File.Exists(_Pfad("quelle")));
      Assert.Equal("neu", File.ReadAllText(_Pfad("ziel")));
    }

    [Fact]
    public void DateiBasisOperationen_LeereTemporaereGeaenderteUndEntpackteDateien()
    {
      Assert.True(_Datei.ErstelleLeereDatei(_Pfad("leer.txt")));
      Assert.Equal(0, new FileInfo(_Pfad("leer.txt")).Length);

      // The temp file is created in the given folder with the given extension; a missing folder
      // throws DirectoryNotFoundException.
      var temp = _Datei.ErstelleTemporaereDatei(_Verzeichnis, "csv");
      Assert.Equal(_Verzeichnis, Path.GetDirectoryName(temp));
      Assert.Equal(".csv", Path.GetExtension(temp));
      Assert.True(File.Exists(temp));
      Assert.Throws<DirectoryNotFoundException>(() => _Datei.ErstelleTemporaereDatei(_Pfad("fehlt"), "csv"));

      _Datei.ErstelleVerzeichnis(_Pfad("unter"));
      File.WriteAllText(_Pfad("unter", "jung.txt"), "");
      File.SetLastWriteTime(_Pfad("leer.txt"), new DateTime(2000, 1, 1));
      File.SetLastWriteTime(temp, new DateTime(2000, 1, 1));
      // Only files written after the cutoff are returned, including those in subfolders. Both
      // older files are set back before the call so that they drop out.
      Assert.Equal(new[] { _Pfad("unter", "jung.txt") }, _Datei.HoleAlleAktualisiertenDateien(_Verzeichnis, new DateTime(2010, 1, 1)));
      Assert.True(_Datei.IstDieDateiJuengerAls(_Pfad("unter", "jung.txt"), new DateTime(2010, 1, 1)));
      // With the first file older than the second, the result is true.
      Assert.True(_Datei.IstDieZieldateiAktuell(temp, _Pfad("unter", "jung.txt")));

      ZipFile.CreateFromDirectory(_Pfad("unter"), _Pfad("archiv.zip"));
      // The target folder does not exist beforehand and is created by the extraction.
      _Datei.ZipDateiEntpacken(_Pfad("archiv.zip"), _Pfad("entpackt"));
      Assert.True(File.Exists(_Pfad("entpackt", "jung.txt")));

      _Datei.VerzeichnisLoeschen(_Pfad("entpackt"), true);
      Assert.False(_Datei.ExistiertDasVerzeichnis(_Pfad("entpackt")));
      // A folder that still holds a file cannot be deleted without the recursive flag.
      Assert.Throws<IOException>(() => _Datei.VerzeichnisLoeschen(_Pfad("unter")));
    }

    [Fact]
    public void DateiBasisOperationen_VersionErstelldatumUndLaufwerke()
    {
      var dll = typeof(DateiBasisOperationen).Assembly.Location;

      Assert.Equal("1.0.0.0", _Datei.ErmittleDateiVersion(dll));
      Assert.True(_Datei.ErmittleDateiErstellDatum(dll) <= DateTime.Now);
      // The root of the assembly path must match the Name of one listed drive.
      Assert.Contains(_Datei.HoleAlleLaufwerkeInfos(), l => l.Name == _Datei.HolePfadWurzel(dll));
    }

    [Fact]
    public void VerzeichnisBasisOperationen_ListenUndLoeschen()
    {
      // The temporary folder starts empty.
      Assert.True(_Ordner.IstDasVerzeichnisLeer(_Verzeichnis));
      _Ordner.PruefeUndErstelleVerzeichnisse(_Pfad("unter", "tief"));
      File.WriteAllText(_Pfad("alt.txt"), "");
      File.WriteAllText(_Pfad("neu.txt"), "");
      File.WriteAllText(_Pfad("x.log"), "");
      File.SetLastWriteTime(_Pfad("alt.txt"), new DateTime(2000, 1, 1));

      Assert.False(_Ordner.IstDasVerzeichnisLeer(_Verzeichnis));
      Assert.Equal(4, _Ordner.ErstelleDateiListeAusDemVerzeichnis(_Verzeichnis).Length);
      Assert.Single(_Ordner.ErstelleDateiListeAusDemTopVerzeichnisFuer(_Verzeichnis, "*.log"));
      Assert.Single(_Ordner.ErstelleUnterVerzeichnisListe(_Verzeichnis));
      // Sorting by LastWriteTime puts the newest file first, so the back-dated alt.txt comes last.
      Assert.Equal(new[] { _Pfad("neu.txt"), _Pfad("alt.txt") }, _Ordner.ErstelleDateiNameListeAusDemTopVerzeichnisFuer(_Verzeichnis, "*.txt", d => d.LastWriteTime));
      Assert.Empty(_Ordner.ErstelleDateiNameListeAusDemTopVerzeichnisFuer(_Verzeichnis, "*.csv"));
      // Several patterns can be given in one string, separated by a comma and a space.
      Assert.Equal(new[] { "alt.txt", "neu.txt", "x.log" }, _Ordner.ErstelleDateiListeFuer(_Verzeichnis, "*.txt, *.log").Select(d => d.Name).OrderBy(n => n));

      // Returns the errors met while deleting; an empty result means every match was removed.
      var fehler = _Ordner.LoescheAusVerzeichnis(_Verzeichnis, "*.txt");
      Assert.Empty(fehler);
      Assert.Equal(new[] { _Pfad("x.log") }, Directory.GetFiles(_Verzeichnis));

      _Ordner.LoescheVerzeichnis(_Pfad("unter"));
      // A second delete of the missing folder throws nothing.
      _Ordner.LoescheVerzeichnis(_Pfad("unter"));
      Assert.False(_Ordner.ExistiertDasVerzeichnis(_Pfad("unter")));
    }

    [Fact]
    public void VerzeichnisBasisOperationen_PfadteileUndSystemordner()
    {
      var datei = _Ordner.Combine(_Verzeichnis, "b.txt");

      Assert.Equal(_Verzeichnis, _Ordner.BestimmeVerzeichnis(datei));
      Assert.Equal("b.txt", _Ordner.BestimmeDateinamen(datei));
      Assert.Equal("b", _Ordner.BestimmeDateinamenOhnePfadUndExtension(datei));
      Assert.Equal(Path.GetTempPath(), _Ordner.ErmittleWindowsTempVerzeichnis());
      Assert.Equal(Directory.GetCurrentDirectory(), _Ordner.ErmittleAktuellesVerzeichnis());

      Environment.SetEnvironmentVariable("SystemRoot", null);
      Environment.SetEnvironmentVariable("WinDir", null);
      // When both variables are unset, the fallback is C:\WINDOWS; once WinDir is set, its value
      // is used.
      Assert.Equal(@"C:\WINDOWS", _Ordner.ErmittleWindowsVerzeichnis());
      Environment.SetEnvironmentVariable("WinDir", "/windir");
      Assert.Equal("/windir", _Ordner.ErmittleWindowsVerzeichnis());
      Environment.SetEnvironmentVariable("WinDir", null);
    }

    [Fact]
    public void VerzeichnisBearbeiter_MeldetPassendeDateien()
    {
      var bearbeiter = new VerzeichnisBearbeiter();
      var gemeldet = new System.Collections.Generic.List<string>();
      bearbeiter.MeldeAktuelleDatei += (s, datei) => gemeldet.Add(datei);

      // A missing folder is created and nothing is reported.
      bearbeiter.Durchlaufe(_Pfad("neu"), "*.txt");
      Assert.True(Directory.Exists(_Pfad("neu")));
      Assert.Empty(gemeldet);

      File.WriteAllText(_Pfad("neu", "a.txt"), "");
      File.WriteAllText(_Pfad("neu", "b.log"), "");
      bearbeiter.Durchlaufe(_Pfad("neu"), "*.txt");
      Assert.Equal(new[] { _Pfad("neu", "a.txt") }, gemeldet);

      gemeldet.Clear();
      // An empty pattern matches both files.
      bearbeiter.Durchlaufe(_Pfad("neu"), "");
      Assert.Equal(2, gemeldet.Count);
      // An empty path throws ArgumentException.
      Assert.Throws<ArgumentException>(() => bearbeiter.Durchlaufe("", "*.txt"));
    }
  }
}
