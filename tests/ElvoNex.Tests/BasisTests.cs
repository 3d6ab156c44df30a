/*
 * Checks the basic services against files in a per-test temporary folder, which TempVerzeichnis
 * supplies through _Pfad. These services are the factory, the file and log writers, the timer, the
 * name builder, the stream helpers and the file comparer. Some tests replace static state, such as
 * the log file prefix, the clock delegate and the timer's log folder. The clock delegate is
 * restored in a finally block so that later tests see the real time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ElvoNex.Tools.Basis;
using ElvoNex.Tools.Dateisystem;
using Implementationen;
using Xunit;

namespace ElvoNex.Tests
{
  public class BasisTests : TempVerzeichnis
  {
    [Fact]
    public void Fabrik_GibtDieRegistriertenDiensteAus()
    {
      var fabrik = new BasisFabrik();

      Assert.IsType<DateiSchreiber>(fabrik.Erzeuge<IDateiSchreiber>());
      Assert.IsType<DateiZipper>(fabrik.Erzeuge<IDateiZipper>());
      Assert.IsType<VerzeichnisBasisOperationen>(fabrik.Erzeuge<IVerzeichnisBasisOperationen>());
      // The factory returns null for an interface it has no registration for, and also when it is
      // asked with a constructor parameter.
      Assert.Null(fabrik.Erzeuge<IDateiErzeuger>());
      Assert.Null(fabrik.Erzeuge<IDateiSchreiber>("parameter"));

      // After Reset the factory still yields the default implementations, and the static
      // VerzeichnisBasisOperationen is filled again.
      BasisFabrik.Reset();
      Assert.IsType<DateiSchreiber>(fabrik.Erzeuge<IDateiSchreiber>());
      Assert.IsType<VerzeichnisBasisOperationen>(BasisFabrik.VerzeichnisBasisOperationen);
    }

    [Fact]
    public void DateiSchreiber_HaengtAnUndErsetztBytes_UndErstelltOrdner()
    {
      var datei = _Pfad("neu", "tiefer", "datei.txt");
      IDateiSchreiber schreiber = new DateiSchreiber();

      schreiber.Schreibe("a", datei, Encoding.UTF8);
      // A null encoding is accepted. SchreibeZeile appends the text plus a newline, so "a"
      // followed by "b" gives "ab" and a line break, and the list overload appends one line per
      // item.
      schreiber.SchreibeZeile("b", datei, null);
      schreiber.Schreibe(new[] { "c", "d" }.ToList(), datei, Encoding.UTF8);
      Assert.Equal("ab" + Environment.NewLine + "c" + Environment.NewLine + "d" + Environment.NewLine, File.ReadAllText(datei));

      // SchreibeAlles replaces the whole text written before with the two bytes.
      schreiber.SchreibeAlles(new byte[] { 1, 2 }, datei);
      Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(datei));
    }

    [Fact]
    public void LogSchreiber_SchreibtEineDateiProTag_UndIgnoriertLeereUndFehler()
    {
      // The log file name is this prefix followed by the date as yyyyMMdd and ".log".
      LogSchreiberDatei.LogDateinameOhneDatum = _Pfad("Logs", "DbErrorLog_");
      // The injected clocks fix both values: DatumUhrzeit stamps each line and Datum chooses the
      // file name.
      var log = new LogSchreiberDatei
      {
        DatumUhrzeit = () => new DateTime(2024, 3, 5, 10, 11, 12),
        Datum = () => new DateTime(2024, 3, 5)
      };

      log.SchreibeLogeintrag("erster");
      // Empty and null entries write nothing. Each remaining line is "dd.MM.yyyy HH:mm:ss text"
      // ended by \r\n on every platform.
      log.SchreibeLogeintrag("");
      log.SchreibeLogeintrag(null);
      log.SchreibeLogeintrag("zweiter");
      Assert.Equal("05.03.2024 10:11:12 erster\r\n05.03.2024 10:11:12 zweiter\r\n", File.ReadAllText(_Pfad("Logs", "DbErrorLog_20240305.log")));

      // The static variant uses the real clock, so only the entry's ending is checked, in today's
      // file.
      LogSchreiberDatei.SchreibeLogEintrag("statisch");
      Assert.Contains(" statisch\r\n", File.ReadAllText(_Pfad("Logs", "DbErrorLog_" + DateTime.Today.ToString("yyyyMMdd") + ".log")));

      // The log folder's place is taken by a file, so writing fails and is ignored.
      File.WriteAllText(_Pfad("belegt"), "");
      // The prefix now points under a path that is a file; the test passes only if the next call
      // throws nothing.
      LogSchreiberDatei.LogDateinameOhneDatum = _Pfad("belegt", "DbErrorLog_");
      log.SchreibeLogeintrag("geht verloren");
    }

    [Fact]
    public void Timer_MeldetRestlaufzeitUndElapsed_UndLoggt()
    {
      // With LogAnzeigen set, the timer writes to Logs under the current folder, in a file named
      // TSETimer_ plus the date and ".LOG".
      var logDatei = Path.Combine(Directory.GetCurrentDirectory(), "Logs", "TSETimer_" + DateTime.Today.ToString("yyyyMMdd") + ".LOG");
      var abgelaufen = new ManualResetEventSlim();
      IEBGTimer timer = new FENNEBEXTimer();
      timer.LogAnzeigen = true;
      timer.Interval = 1000;
      timer.AutoReset = false;
      timer.Elapsed += (s, e) => abgelaufen.Set();

      // Restlaufzeit is 0 before Start. Once a 1000 ms interval is running it reports 1, and after
      // Stop it is 0 again.
      Assert.Equal(0, timer.Restlaufzeit());
      timer.Start();
      Assert.Equal(1, timer.Restlaufzeit());
      // AutoReset is false, so exactly one Elapsed is awaited, for at most five seconds.
      Assert.True(abgelaufen.Wait(5000));
      timer.Stop();
      Assert.Equal(0, timer.Restlaufzeit());

      timer.Interval = 999;
      // Setting Interval on the stopped timer makes Restlaufzeit report 9999; the test pins this
      // value.
      Assert.Equal(9999, timer.Restlaufzeit());
      timer.Dispose();
      Assert.Contains("Timer Start", File.ReadAllText(logDatei));
    }

    [Fact]
    public void PcNameErsteller_VerbindetEditorUndUhrzeit()
    {
      DatumsBereitsteller.Jetzt = () => new DateTime(2024, 3, 5, 10, 11, 12, 345);
      try
      {
        // The result is the number padded to four digits, a hyphen, and the time as
        // yyMMddHHmmssfff. 7 gives "0007", and 12345 keeps only its first four digits, "1234".
        Assert.Equal("0007-240305101112345", new PcNameErsteller().Erstelle(7));
        Assert.Equal("1234-240305101112345", new PcNameErsteller().Erstelle(12345));
      }
      finally
      {
        DatumsBereitsteller.Reset();
      }
    }

    [Fact]
    public void DateiErzeuger_SchreibtNeuOderUeberschreibt_UndPrueftParameter()
    {
      var datei = _Pfad("bild.bin");
      // The existing four bytes show that the write replaces the file rather than overwriting only
      // its start.
      File.WriteAllBytes(datei, new byte[] { 9, 9, 9, 9 });
      IDateiErzeuger erzeuger = new DateiErzeuger();

      erzeuger.SchreibeDatenInDatei(datei, new byte[] { 1, 2 });
      Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(datei));

      // An empty path throws ArgumentException. Null data throws ArgumentNullException and leaves
      // no file behind.
      Assert.Throws<ArgumentException>(() => erzeuger.SchreibeDatenInDatei("", new byte[] { 1 }));
      Assert.Throws<ArgumentNullException>(() => erzeuger.SchreibeDatenInDatei(_Pfad("nie.bin"), null));
      Assert.False(File.Exists(_Pfad("nie.bin")));
      // Writing before any stream has been opened throws a plain Exception with this message.
      Assert.Equal("Dateistrom null", Assert.Throws<Exception>(() => new FileStreamBereitsteller().Schreiben(new byte[1])).Message);
    }

    [Fact]
    public void StreamWriterBereitsteller_SchreibtUndHaengtAn()
    {
      var datei = _Pfad("zeilen.txt");
      using (IStreamWriterBereitsteller schreiber = new StreamWriterBereitsteller())
      {
        schreiber.Initialisiere(datei, false, Encoding.UTF8);
        schreiber.SchreibeZeile("eins");
        schreiber.Schliessen();
      }

      // The constructor with append set to true adds "zwei" after the line written by the first
      // writer.
      using (var schreiber = new StreamWriterBereitsteller(datei, true, Encoding.UTF8))
      {
        schreiber.SchreibeZeile("zwei");
      }

      Assert.Equal(new[] { "eins", "zwei" }, File.ReadAllLines(datei));
      // Writing before Initialisiere, or constructing with an empty path, throws.
      Assert.Equal("StreamWriter null", Assert.Throws<Exception>(() => new StreamWriterBereitsteller().SchreibeZeile("x")).Message);
      Assert.Throws<Exception>(() => new StreamWriterBereitsteller("", true, Encoding.UTF8));
    }

    [Fact]
    public void PfadErsteller_ErstelltFehlendenOrdner()
    {
      var pfad = _Pfad("a", "b");
      IPfadErsteller ersteller = new PfadErsteller();

      ersteller.ErstellePfadWennErNichtExistiert(pfad);
      // A second call on a folder that already exists has no effect and throws nothing.
      ersteller.ErstellePfadWennErNichtExistiert(pfad);

      Assert.True(Directory.Exists(pfad));
    }

    [Fact]
    public void DateiVergleicher_NenntDenGrund()
    {
      // The byte values wrap after 255, so the 300 values run from 0 to 255 and then from 0 to 43.
      var inhalt = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
      File.WriteAllBytes(_Pfad("a"), inhalt);
      File.WriteAllBytes(_Pfad("b"), inhalt);
      IDateiVergleicher vergleicher = new DateiVergleicher();
      string fehlerInfo;

      // Equal files give true and an empty reason. A missing file, a different length and
      // different content each give false with their own message.
      Assert.True(vergleicher.Vergleich(_Pfad("a"), _Pfad("b"), out fehlerInfo));
      Assert.Equal("", fehlerInfo);

      Assert.False(vergleicher.Vergleich(_Pfad("a"), _Pfad("fehlt"), out fehlerInfo));
      Assert.Contains("konnte nicht gefunden werden", fehlerInfo);

      File.WriteAllBytes(_Pfad("c"), inhalt.Take(299).ToArray());
      Assert.False(vergleicher.Vergleich(_Pfad("a"), _Pfad("c"), out fehlerInfo));
      Assert.Contains("ungleich lang", fehlerInfo);

      // Byte 290 holds 34 before this change. The length stays 300, so only the content comparison
      // can find the difference.
      inhalt[290] = 0;
      File.WriteAllBytes(_Pfad("d"), inhalt);
      Assert.False(vergleicher.Vergleich(_Pfad("a"), _Pfad("d"), out fehlerInfo));
      Assert.EndsWith("sind ungleich!", fehlerInfo);
    }
  }
}
