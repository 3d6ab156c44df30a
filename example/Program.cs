/*
 * Builds two sample articles and turns each "property:display type" pair into a CSV column, then
 * writes the file. It then packs that file with DateiZipper and converts the image named by the
 * second argument into BMP bytes for the receipt printer. The zip step takes the CSV path from the
 * export settings, so the CSV has to be written first. Each output path is printed once it exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElvoNex.Tools;
using ElvoNex.Tools.CsvExport;
using Implementationen;

namespace ElvoNex.Beispiel
{
  /// <summary>
  /// Exports a few articles to a CSV file, packs it and prepares an image for the receipt printer.
  /// </summary>
  public class Program
  {
    public class Artikel
    {
      public string Bezeichnung { get; set; }
      public DateTime Angelegt { get; set; }
      public decimal Preis { get; set; }
      public string FormatierteArtikelNr { get; set; }
    }

    public static int Main(string[] args)
    {
      // The output folder and the image path are both required; nothing is created when one of
      // them is missing.
      if (args.Length < 2)
      {
        Console.Error.WriteLine("Aufruf: dotnet run --project example -- <Ausgabeordner> <Bilddatei>");
        return 1;
      }

      // The full path makes every printed output path absolute, and CreateDirectory has no effect
      // when the folder already exists.
      var ordner = Path.GetFullPath(args[0]);
      Directory.CreateDirectory(ordner);

      var artikel = new List<object>
      {
        new Artikel { Bezeichnung = "Schraube M4", Angelegt = new DateTime(2024, 3, 5), Preis = 0.12m, FormatierteArtikelNr = "100200300" },
        new Artikel { Bezeichnung = "Dübel \"6 mm\"", Angelegt = new DateTime(2024, 4, 1), Preis = 1234.5m, FormatierteArtikelNr = "100200" }
      };
      var exportierer = new CsvExportierer();
      var eigenschaft = new CsvExportSchreiberEigenschaft { Dateiname = Path.Combine(ordner, "artikel.csv"), ArtikelNummernFormat = "###.###.###" };
      // Splitting "Preis:decimal_2" gives Preis, which serves as both the header and the property
      // looked up on each article, and the display type decimal_2.
      foreach (var spalte in new[] { "Bezeichnung:string", "Angelegt:datum", "Preis:decimal_2", "FormatierteArtikelNr:string" }.Select(s => s.Split(':')))
        eigenschaft.Spalten.Add(new CsvExportSchreiberSpalte { Kopfzeile = spalte[0], Zeilen = exportierer.ErmittleZeilenFuerCsvExport(artikel, spalte[0], spalte[1]).ToList() });
      exportierer.SchreibeCsvDatei(eigenschaft);
      Console.WriteLine(eigenschaft.Dateiname);

      var zipper = new DateiZipper { Dateiname = eigenschaft.Dateiname };
      zipper.PackeDatei();
      Console.WriteLine(Path.Combine(ordner, zipper.ZipDateiName));

      // Path.GetExtension keeps the dot, so the converter receives a value such as ".png".
      var bmp = new BildKonverter().KonvertiereBildFuerBondrucker(File.ReadAllBytes(args[1]), Path.GetExtension(args[1]));
      // For example, "logo.png" becomes "logo_bondrucker.bmp" in the output folder.
      var bmpDatei = Path.Combine(ordner, Path.GetFileNameWithoutExtension(args[1]) + "_bondrucker.bmp");
      File.WriteAllBytes(bmpDatei, bmp);
      Console.WriteLine(bmpDatei);
      return 0;
    }
  }
}
