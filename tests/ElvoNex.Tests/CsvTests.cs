/*
 * Checks CsvExportierer end to end. Columns hold typed values, and each value is formatted
 * according to its display type, such as quoted strings, German dates and decimals with a
 * thousands separator. Lines are written in blocks, optionally redirected into the temp folder.
 * The tests also check the fallback used to choose the property name and the string helpers for
 * CSV quoting, article number patterns and truncation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ElvoNex.Tools.CsvExport;
using GlobaleDefinitionen.Extensions;
using Xunit;

namespace ElvoNex.Tests
{
  public class CsvTests : TempVerzeichnis
  {
    public class Artikel
    {
      public string Name { get; set; }
      public DateTime Datum { get; set; }
      public decimal Preis { get; set; }
      public string FormatierteArtikelNr { get; set; }
    }

    private class KleineBloecke : CsvExportierer
    {
      /// <summary>
      /// A block size of 1 writes each line separately.
      /// </summary>
      public KleineBloecke() { _ZeilenanzahlProSchreibvorgang = 1; }
    }

    /// <summary>
    /// Uses the display type as the header, and gives every value that same type.
    /// </summary>
    private static CsvExportSchreiberSpalte _Spalte(string typ, params object[] werte)
    {
      var spalte = new CsvExportSchreiberSpalte { Kopfzeile = typ };
      spalte.Zeilen.AddRange(werte.Select(w => new CsvExportSchreiberZeile { Typ = typ, Wert = w }));
      return spalte;
    }

    [Fact]
    public void CsvExportierer_SchreibtKopfUndZeilenNachEigenschaften()
    {
      var liste = new List<object>
      {
        new Artikel { Name = "Schraube \"M4\"", Datum = new DateTime(2024, 3, 5), Preis = 1234.5m, FormatierteArtikelNr = "123456" },
        new Artikel { Name = null, Datum = DateTime.MinValue, Preis = 0m, FormatierteArtikelNr = "12" }
      };
      var exportierer = new CsvExportierer();
      var eigenschaft = new CsvExportSchreiberEigenschaft { Dateiname = _Pfad("export.csv"), ArtikelNummernFormat = "###.###.###" };
      foreach (var spalte in new[] { "Name:string", "Datum:Datum", "Preis:decimal_2", "FormatierteArtikelNr:string" })
      {
        var teile = spalte.Split(':');
        // A null first argument falls back to the second, so the property name is taken from the
        // column definition.
        var name = exportierer.ErmittlePropertyName(null, teile[0], "Resource");
        eigenschaft.Spalten.Add(new CsvExportSchreiberSpalte { Kopfzeile = name, Zeilen = exportierer.ErmittleZeilenFuerCsvExport(liste, name, teile[1]).ToList() });
      }
      File.WriteAllText(_Pfad("export.csv"), "alt");

      exportierer.SchreibeCsvDatei(eigenschaft);

      // The header is quoted and inner quotes are doubled. The number "123456" gets the pattern
      // and becomes "123.456". For the null name, the minimum date and zero, the second row holds
      // empty quoted cells.
      Assert.Equal(new[]
      {
        "\"Name\";\"Datum\";\"Preis\";\"FormatierteArtikelNr\"",
        "\"Schraube \"\"M4\"\"\";05.03.2024;1.234,50;\"123.456\"",
        "\"\";\"\";\"\";\"12\""
      }, File.ReadAllLines(_Pfad("export.csv"), Encoding.UTF8));
    }

    [Fact]
    public void CsvExportierer_Anzeigetypen()
    {
      var datum = new DateTime(2024, 3, 5, 6, 7, 8);
      // With headers switched off, the file holds only data lines.
      var eigenschaft = new CsvExportSchreiberEigenschaft { Dateiname = _Pfad("typen.csv"), KopfZeilenSchreiben = false };
      eigenschaft.Spalten.AddRange(new[]
      {
        _Spalte("BYTE", (byte)42, (byte)0), _Spalte("byte_string", (byte)42, null),
        _Spalte("int", 7, 0), _Spalte("int_string", 7, 0), _Spalte("integer_zeige0an", 0, null),
        _Spalte("decimal_0", 1234.5m, 0m), _Spalte("decimal_1", 1234.56m, null),
        _Spalte("boolimage", true, false), _Spalte("artikelbild2", "bild", null),
        _Spalte("datum_string", datum, null), _Spalte("datum_mit_uhrzeit", datum, DateTime.MinValue), _Spalte("datum_mit_uhrzeit_string", datum, null)
      });

      new CsvExportierer().SchreibeCsvDatei(eigenschaft);

      // decimal_0 turns 1234.5 into 1.235 and decimal_1 turns 1234.56 into 1.234,6. The "_string"
      // types add quotes, integer_zeige0an shows 0 as "0", and boolimage writes 1 or 0.
      // artikelbild2 is always empty. Other empty or zero values become "".
      Assert.Equal(new[]
      {
        "42;\"42\";7;\"7\";\"0\";1.235;1.234,6;1;\"\";\"05.03.2024\";05.03.2024 06:07:08;\"05.03.2024 06:07:08\"",
        "\"\";\"\";\"\";\"\";\"\";\"\";\"\";0;\"\";\"\";\"\";\"\""
      }, File.ReadAllLines(_Pfad("typen.csv")));

      eigenschaft.Spalten = new List<CsvExportSchreiberSpalte> { _Spalte("unbekannt", 1) };
      // An unknown display type throws an Exception whose message names the type, and a text value
      // in an int column throws as well.
      Assert.Contains("Anzeigetyp unbekannt ist nicht implementiert", Assert.Throws<Exception>(() => new CsvExportierer().SchreibeCsvDatei(eigenschaft)).Message);
      eigenschaft.Spalten = new List<CsvExportSchreiberSpalte> { _Spalte("int", "kein int") };
      Assert.Throws<Exception>(() => new CsvExportierer().SchreibeCsvDatei(eigenschaft));
    }

    [Fact]
    public void CsvExportierer_BloeckeUndTempVerzeichnis()
    {
      var name = Guid.NewGuid().ToString("N") + ".csv";
      var eigenschaft = new CsvExportSchreiberEigenschaft { Dateiname = _Pfad(name), ImTempVerzeichnisSchreiben = true, KopfZeilenSchreiben = false };
      eigenschaft.Spalten.Add(_Spalte("string", "a", "b", "c"));

      new KleineBloecke().SchreibeCsvDatei(eigenschaft);

      try
      {
        // Writing in the temp folder rewrites Dateiname to the temp path and never creates the
        // original target.
        Assert.Equal(Path.Combine(Path.GetTempPath(), name), eigenschaft.Dateiname);
        Assert.Equal(new[] { "\"a\"", "\"b\"", "\"c\"" }, File.ReadAllLines(eigenschaft.Dateiname));
        Assert.False(File.Exists(_Pfad(name)));
      }
      finally
      {
        File.Delete(eigenschaft.Dateiname);
      }
    }

    [Fact]
    public void CsvExportierer_PropertyName()
    {
      var exportierer = new CsvExportierer();

      // The first non-empty of the three arguments wins, and null comes back when none of them is
      // set.
      Assert.Equal("b", exportierer.ErmittlePropertyName("b", "f", "r"));
      Assert.Equal("f", exportierer.ErmittlePropertyName("", "f", "r"));
      Assert.Equal("r", exportierer.ErmittlePropertyName(null, null, "r"));
      Assert.Null(exportierer.ErmittlePropertyName(null, "", null));
      // An empty source list gives no lines.
      Assert.Empty(exportierer.ErmittleZeilenFuerCsvExport(new object[0], "Name", "string"));
    }

    [Fact]
    public void Erweiterungen()
    {
      Assert.Equal("\"a\"\"b\"", "a\"b".AlsStringFuerCsvDateien());
      Assert.Equal("\"\"", ((string)null).AlsStringFuerCsvDateien());

      Assert.Equal("123.456", "123456".FormatiereAus("###.###.###"));
      // Leftover digits are appended, so "1234567890" with "###-###" gives "123-" followed by
      // "4567890". Literal characters before the first '#' are copied, as with "AB-".
      Assert.Equal("123-4567890", "1234567890".FormatiereAus("###-###"));
      Assert.Equal("AB-12", "12".FormatiereAus("AB-###"));
      Assert.Equal("123", "123".FormatiereAus(null));
      Assert.Equal("123", "123".FormatiereAus(""));
      // A null or empty format, and an empty number, return the input unchanged.
      Assert.Equal("", "".FormatiereAus("###"));

      Assert.Equal("1234", "12345".KuerzeAuf(4));
      Assert.Equal("12", "12".KuerzeAuf(4));
    }
  }
}
