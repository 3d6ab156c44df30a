/*
 * Tests a writer built from a converter, which turns Quelle into Satz by parsing the number text,
 * and a line builder. A record without a number produces no line. The writer is prepared for
 * either the target file or the system temp folder. It then buffers lines in blocks of
 * _ZeilenanzahlProSchreibvorgang, and finally moves the file, optionally packed into a zip, to the
 * target. The tests cover the decimal separator, empty output and calls made without any
 * preparation.
 */
using System;
using System.IO;
using System.Text;
using ElvoNex.Tools.CsvExport;
using Ionic.Zip;
using Xunit;

namespace ElvoNex.Tests
{
  public class CsvExportSchreiberBasisTests : TempVerzeichnis
  {
    public class Quelle
    {
      public string Nummer;
      public decimal? Betrag;
    }

    public class Satz
    {
      public int? Nummer;
      public decimal? Betrag;
    }

    /// <summary>
    /// Per the expected output, "" and "keine" both parse to a null number.
    /// </summary>
    private class Wandler : CsvWandlerBasis<Quelle, Satz>
    {
      protected override Satz _Wandle(Quelle export)
      {
        return new Satz { Nummer = _ErmittleIntAus(export.Nummer), Betrag = export.Betrag };
      }
    }

    private class BetragWandler : CsvWandlerBasis<string, decimal?>
    {
      protected override decimal? _Wandle(string export)
      {
        return _ErmittleDecimalAus(export);
      }
    }

    private class SatzErsteller : CsvExportSatzErstellerBasis<Satz>
    {
      // A record without a number is left out.
      public override string ErstelleZeileAus(Satz satz)
      {
        if (satz.Nummer == null)
          return null;

        // The three fields are separated by ';'. The integer is written as is, the decimal with
        // two places and a thousands separator, and the string in quotes.
        return string.Format(_FormatiereCsvZeile(3), _FormatiereInt(satz.Nummer), _FormatiereDecimal(satz.Betrag), _FormatiereString("x"));
      }
    }

    private class Schreiber : CsvExportSchreiberBasis<Quelle, Satz>
    {
      public Schreiber(int zeilenProBlock)
        : base(new Wandler(), new SatzErsteller())
      {
        // Sets how many lines are buffered before each write to disk.
        _ZeilenanzahlProSchreibvorgang = zeilenProBlock;
      }
    }

    private static Quelle _Q(string nummer, decimal? betrag = null)
    {
      return new Quelle { Nummer = nummer, Betrag = betrag };
    }

    [Fact]
    public void SchreibeAlleCsvZeilen_Direkt()
    {
      var datei = _Pfad("export.csv");
      // The old text must be gone, because the expected file holds only the new lines.
      File.WriteAllText(datei, "alt");
      var schreiber = new Schreiber(2);
      schreiber.SetzeEncoding(Encoding.UTF8);

      schreiber.BereiteCsvExportVor(datei);
      // Of the five records, "" and "keine" are skipped, and "3" without an amount leaves an empty
      // middle field, so three lines remain.
      schreiber.SchreibeAlleCsvZeilen(new[] { _Q("1", 1234.5m), _Q(""), _Q("keine"), _Q("2", 0.5m), _Q("3") });
      schreiber.VerschiebeCsvExport();

      Assert.Equal(new[] { "1;1.234,50;\"x\"", "2;0,50;\"x\"", "3;;\"x\"" }, File.ReadAllLines(datei));
    }

    [Fact]
    public void Wandler_ExponentenSchreibweise()
    {
      // Exponent notation is parsed, so "2E-03" gives 0.002.
      Assert.Equal(0.002m, new BetragWandler().Wandle("2E-03"));
    }

    [Fact]
    public void Dezimaltrennzeichen()
    {
      var datei = _Pfad("export.csv");
      var schreiber = new Schreiber(10);

      // The separator can change between writes into the same file. "." gives 1,234.50, "," gives
      // 1.234,50, and "x" falls back to the same form as ".".
      schreiber.SetzeDezimaltrennzeichen(".");
      schreiber.BereiteCsvExportVor(datei);
      schreiber.SchreibeAlleCsvZeilen(new[] { _Q("1", 1234.5m) });
      schreiber.SetzeDezimaltrennzeichen(",");
      schreiber.SchreibeAlleCsvZeilen(new[] { _Q("2", 1234.5m) });
      schreiber.SetzeDezimaltrennzeichen("x");
      schreiber.SchreibeAlleCsvZeilen(new[] { _Q("3", 1234.5m) });

      Assert.Equal(new[] { "1;1,234.50;\"x\"", "2;1.234,50;\"x\"", "3;1,234.50;\"x\"" }, File.ReadAllLines(datei));
    }

    [Fact]
    public void SchreibeCsvZeile_InBloecken_UeberTemp_PackenUndVerschieben()
    {
      var name = Guid.NewGuid().ToString("N");
      // The temp file carries the target's file name, placed in the system temp folder.
      var tempDatei = Path.Combine(Path.GetTempPath(), name + ".csv");
      var schreiber = new Schreiber(2);

      try
      {
        schreiber.BereiteCsvExportUeberTempVerzeichnisVor(_Pfad("ziel", name + ".csv"));
        // With blocks of 2, one line stays in memory. After three lines the first block of two is
        // on disk and the third is still buffered.
        schreiber.SchreibeCsvZeile(_Q("1"));
        Assert.False(File.Exists(tempDatei));
        schreiber.SchreibeCsvZeile(_Q("2"));
        schreiber.SchreibeCsvZeile(_Q("3"));
        Assert.Equal(2, File.ReadAllLines(tempDatei).Length);

        // Writes the remaining line, packs the CSV and moves the zip to the target folder, leaving
        // no zip in temp. The entry is named after the CSV, and line endings are normalised before
        // comparing.
        schreiber.PackeUndVerschiebeCsvExport();

        Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), name + ".zip")));
        using (var archiv = ZipFile.Read(_Pfad("ziel", name + ".zip")))
        using (var leser = new StreamReader(archiv[name + ".csv"].OpenReader()))
          Assert.Equal("1;;\"x\"\n2;;\"x\"\n3;;\"x\"\n", leser.ReadToEnd().Replace(Environment.NewLine, "\n"));
      }
      finally
      {
        // The temp CSV is removed even when an assertion fails.
        File.Delete(tempDatei);
      }
    }

    [Fact]
    public void UeberTemp_Verschieben_UndLeereDatei()
    {
      var name = Guid.NewGuid().ToString("N") + ".csv";
      var schreiber = new Schreiber(10);

      schreiber.BereiteCsvExportUeberTempVerzeichnisVor(_Pfad("ziel", name));
      // Writing no records creates nothing, so the move leaves the target absent.
      schreiber.SchreibeAlleCsvZeilen(new Quelle[0]);
      schreiber.VerschiebeCsvExport();
      Assert.False(File.Exists(_Pfad("ziel", name)));

      // This creates an empty file, so the next move puts it at the target and removes it from
      // temp.
      schreiber.SchreibeLeereDateiWennNichtVorhanden();
      schreiber.VerschiebeCsvExport();

      Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), name)));
      Assert.Equal("", File.ReadAllText(_Pfad("ziel", name)));
    }

    [Fact]
    public void OhneVorbereitung()
    {
      var schreiber = new Schreiber(10);

      // Writing without preparation throws InvalidDataException, while moving and packing then do
      // nothing and do not throw.
      Assert.Throws<InvalidDataException>(() => schreiber.SchreibeCsvZeile(_Q("1")));
      Assert.Throws<InvalidDataException>(() => schreiber.SchreibeAlleCsvZeilen(new[] { _Q("1") }));
      schreiber.VerschiebeCsvExport();
      schreiber.PackeUndVerschiebeCsvExport();
    }
  }
}
