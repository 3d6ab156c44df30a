using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GlobaleDefinitionen.Extensions;
using Implementationen;
using System.Linq;
using System.Text;
using GlobaleDefinitionen;

namespace ElvoNex.Tools.CsvExport
{
    using Implementationen;

    #region openFENNEBEX

    /// <summary>
    /// Schreibt einen vorhandenen Csv-Export auf weitere Spalten um.
    /// </summary>
    public class CsvExportSchreiberSpalte
    {
        #region public-Felder
        /// <summary>
        /// Sortierung
        /// </summary>
        public int Sortierung;

        /// <summary>
        /// In der Kopfzeile steht der Bezeichner der Zelle
        /// </summary>
        public string Kopfzeile;

        /// <summary>
        /// Die einzelnen Wert-Zeilen
        /// </summary>
        public List<CsvExportSchreiberZeile> Zeilen = new List<CsvExportSchreiberZeile>();
        #endregion public-Felder
    }

    /// <summary>
    /// Jede CSV-Zeile hat einen Dateityp und einen Wert.
    ///
    /// Zeitraumen muessen z.B. als DatumAlsString geschrieben werden, da einige
    /// Programme ein Datum bereits in die falsche Laendereinstellung aendert.
    /// Wird das Datum als String geschreiben, wird das Datum nicht veraendert.
    /// </summary>
    public class CsvExportSchreiberZeile
    {
        #region public-Felder
        /// <summary>
        /// Anzeigetyp
        /// </summary>
        public string Typ;

        /// <summary>
        /// Wert
        /// </summary>
        public object Wert;
        #endregion public-Felder
    }

    /// <summary>
    /// Schreibt einen vorhandenen Csv-Export auf weitere Spalten um.
    /// </summary>
    public class CsvExportSchreiberEigenschaft
    {
        #region public-Felder
        /// <summary>
        /// Dateiname
        /// </summary>
        public string Dateiname;

        /// <summary>
        /// Gibt das ArtikelnummernFormat an.
        /// </summary>
        public string ArtikelNummernFormat;

        /// <summary>
        /// TRUE, wenn die Csv-Datei im Temp-Verzeichnis erstellt werden soll (i.d.R. nur für Datanorm-Exporte notwendig)
        /// </summary>
        public bool ImTempVerzeichnisSchreiben;

        /// <summary>
        /// Wenn TRUE, werden die KPfzeilen geschrieben.
        /// Wenn FALSE, werden die KPfzeilen nicht geschrieben.
        /// </summary>
        public bool KopfZeilenSchreiben = true;

        /// <summary>
        /// Spalten
        /// </summary>
        public List<CsvExportSchreiberSpalte> Spalten = new List<CsvExportSchreiberSpalte>();

        /// <summary>
        /// Encoding
        /// </summary>
        public Encoding Encoding = Encoding.UTF8;

        /// <summary>
        /// NumberFormatInfo
        /// </summary>
        public NumberFormatInfo NumberFormatInfo = new NumberFormatInfo
        {
            NumberDecimalSeparator = ",",
            NumberGroupSeparator = "."
        };

        /// <summary>
        /// Datumsformat, wenn ausschließlich Tag-Monat-Jahr hinterlegt ist.
        /// </summary>
        public string Datumsformat = "dd.MM.yyyy";

        /// <summary>
        /// Datumsformat, wenn Tag-Monat-Jahr und die Uhrzeit (Stunde:Minute:Sekunde) hinterlegt ist.
        /// </summary>
        public string DatumUndUhrzeitsformat = "dd.MM.yyyy HH:mm:ss";
        #endregion public-Felder
    }

    /// <summary>
    /// Schreibt das Csv-Export.
    /// </summary>
    public class CsvExportSchreiber
    {
        #region Konstruktor
        /// <summary>
        /// wird von der abgeleiteten CsvExportSchreiber-Klasse verwendet.
        /// </summary>
        protected CsvExportSchreiber()
            : this(new VerzeichnisBasisOperationen(),
                  new DateiBasisOperationen(),
                  new DateiSchreiber(),
                  new DateiZipper())
        {
        }

        #endregion Konstruktor

        #region protected-Felder

        #region Sonstige

        /// <summary>
        /// Die Anzahl Zeilen pro Schreibvorgang auf die Csv-Kilometerdatei. Somit wird verhindert, dass eine Out of Memory-Exception geworfen wird.
        /// </summary>
        protected int _ZeilenanzahlProSchreibvorgang = 10000;

        #endregion Sonstige

        #endregion protected-Felder

        #region private-Felder

        /// <summary>
        /// Verzeichnis-Basis-Operationen
        /// </summary>
        private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;

        /// <summary>
        /// Datei-Basis-Operationen
        /// </summary>
        private readonly IDateiBasisOperationen _DateiBasisOperationen;

        /// <summary>
        /// Datei-Schreiber
        /// </summary>
        protected readonly IDateiSchreiber _DateiSchreiber;

        /// <summary>
        /// Datei-Zipper
        /// </summary>
        private readonly IDateiZipper _DateiZipper;

        /// <summary>
        /// Verzeichnis, in der die Exportdatei zunächst geschrieben wird.
        /// </summary>
        protected string _TempVerzeichnis;

        /// <summary>
        /// Ziel-Verzeichnis für die Exportdatei
        /// </summary>
        protected string _ZielVerzeichnis;

        /// <summary>
        /// Alle Csv-Zeilen, die geschrieben werden sollen
        /// </summary>
        protected List<string> _CsvZeilen;
        #endregion private-Felder

        #region Konstruktor

        /// <summary>
        /// Cstr
        /// </summary>
        protected CsvExportSchreiber(IVerzeichnisBasisOperationen verzeichnisBasisOperationen, IDateiBasisOperationen dateiBasisOperationen, IDateiSchreiber dateiSchreiber, IDateiZipper dateiZipper)
        {
            // These services are stored without null checks; a null dependency fails at its first
            // use.
            _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
            _DateiBasisOperationen = dateiBasisOperationen;
            _DateiSchreiber = dateiSchreiber;
            _DateiZipper = dateiZipper;
        }

        #endregion Konstruktor

        #region protected-Methoden

        /// <summary>
        /// Bereitet die Csv-Export-Datei vor.
        /// </summary>
        /// <param name="datei"></param>
        /// <param name="csvExportSchreiberEigenschaft"></param>
        protected void _BereiteCsvExportVor(string datei, CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            // Dateiname is overwritten with the computed full path, so later steps read the path
            // from the property object.
            _InitialisiereCsvExportFuer(datei, csvExportSchreiberEigenschaft);
            _SetzeListeCsvZeilenZurueck();
        }

        /// <summary>
        /// Bereitet die Csv-Export-Datei vor, die über das Temp-Verzeichnis geschrieben wird.
        /// </summary>
        /// <param name="datei"></param>
        /// <param name="csvExportSchreiberEigenschaft"></param>
        protected void _BereiteCsvExportUeberTempVerzeichnisVor(string datei, CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            _InitialisiereCsvExportUeberTempVerzeichnisFuer(datei, csvExportSchreiberEigenschaft);
            _SetzeListeCsvZeilenZurueck();
        }

        /// <summary>
        /// Schreibt eine Liste von Csv-Zeilen.
        /// Die einzelnen Zeilen werden in eine Liste zwischengespeichert.
        ///
        /// Wenn die Liste erreicht ist, wird die Liste mit den Zeilen geschrieben.
        /// So wird verhindert, dass bei sehr großen Dateien eine Out of Memory-Exception entsteht.
        /// </summary>
        protected void _SchreibeAlleCsvZeilen(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            // Without columns no file is written, not even the rows part, and there is no error.
            if (!csvExportSchreiberEigenschaft.Spalten.Any())
            {
                return;
            }

            // The column check comes first, so an export without columns and without a file name
            // returns silently instead of throwing.
            if (_ExportdateiIstNichtHinterlegt(csvExportSchreiberEigenschaft))
            {
                throw new InvalidDataException($"CsvExport: Exportdatei ist nicht hinterlegt!");
            }

            // This local list is used for blocking; the _CsvZeilen field is not used here.
            var lines = new List<string>();
            // The row count comes from the first column; a later column with fewer rows fails with
            // an index error, and extra rows in other columns are dropped.
            for (var i = 0; i < csvExportSchreiberEigenschaft.Spalten.First().Zeilen.Count; i++)
            {
                // The index is copied into a local so that the lambda uses the value for this row.
                var zeilenIndex = i;
                // Cells are joined with ";", one cell per column, in the order of the Spalten
                // list; Sortierung is not applied.
                var line = string.Join(";", csvExportSchreiberEigenschaft.Spalten.Select(x => _FormatiereWerte(x.Zeilen[zeilenIndex].Typ, x.Zeilen[zeilenIndex].Wert, csvExportSchreiberEigenschaft)));
                lines.Add(line);

                // The block is written once it holds one row more than the limit, so with 10000
                // each block has 10001 rows.
                if (lines.Count > _ZeilenanzahlProSchreibvorgang)
                {
                    _DateiSchreiber.Schreibe(lines, csvExportSchreiberEigenschaft.Dateiname, csvExportSchreiberEigenschaft.Encoding);
                    lines.Clear();
                }
            }

            // This final write also runs with an empty list, whatever DateiSchreiber does with
            // that.
            _DateiSchreiber.Schreibe(lines, csvExportSchreiberEigenschaft.Dateiname, csvExportSchreiberEigenschaft.Encoding);
        }

        /// <summary>
        /// Formatiert die Werte vor.
        /// </summary>
        protected string _FormatiereWerte(string typ, object wert, CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            try
            {
                // Type names are matched in lower case, so "Datum" and "DATUM" are handled alike;
                // a null type fails here and is reported by the catch.
                switch (typ.ToLower())
                {
                    case "formatierteartikelnr":
                    case "formatierteartikelnummer":
                        // The value must be a string; the article number format is applied before
                        // quoting.
                        return _FormatiereString(((string)wert).FormatiereAus(csvExportSchreiberEigenschaft.ArtikelNummernFormat));
                    case "artikelbild2":
                        // This type always writes an empty cell, whatever the value.
                        return _FormatiereString(null);
                    case "string":
                        return _FormatiereString((string)wert);
                    case "datum":
                        // DateTime.MinValue counts as no date and gives an empty cell; the value
                        // must be a boxed DateTime, or the cast fails.
                        return wert == null || (DateTime)wert == DateTime.MinValue ? _FormatiereString(null) : _FormatiereDateTime((DateTime?)wert, csvExportSchreiberEigenschaft.Datumsformat);
                    case "datum_string":
                        // The _string variants quote the formatted date, so other programs read it
                        // as text.
                        return wert == null || (DateTime)wert == DateTime.MinValue ? _FormatiereString(null) : _FormatiereDateTimeAsString((DateTime?)wert, csvExportSchreiberEigenschaft.Datumsformat);
                    case "datum_mit_uhrzeit":
                        return wert == null || (DateTime)wert == DateTime.MinValue ? _FormatiereString(null) : _FormatiereDateTime((DateTime?)wert, csvExportSchreiberEigenschaft.DatumUndUhrzeitsformat);
                    case "datum_mit_uhrzeit_string":
                        return wert == null || (DateTime)wert == DateTime.MinValue ? _FormatiereString(null) : _FormatiereDateTimeAsString((DateTime?)wert, csvExportSchreiberEigenschaft.DatumUndUhrzeitsformat);
                    case "byte":
                        // Zero writes an empty cell; the value must be a boxed byte, because
                        // unboxing to another type fails.
                        return wert == null || (byte)wert == 0 ? _FormatiereString(null) : _FormatiereByte((byte?)wert);
                    case "byte_string":
                        return wert == null || (byte)wert == 0 ? _FormatiereString(null) : _FormatiereByteAsString((byte?)wert);
                    case "int":
                    case "integer":
                    case "integer_agf":
                    case "integer_agfm":
                        // Zero is written as an empty cell, so 0 and no value look the same in the
                        // file.
                        return wert == null || (int)wert == 0 ? _FormatiereString(null) : _FormatiereInt((int?)wert);
                    case "int_string":
                        return wert == null || (int)wert == 0 ? _FormatiereString(null) : _FormatiereIntAsString((int?)wert);
                    case "integer_zeige0an":
                        // Unlike "int", this type writes 0 as "0" and only null as empty.
                        return _FormatiereIntAsString((int?)wert);
                    case "decimal_0":
                        // With the default NumberFormatInfo, 1234.5 with N0 gives "1.235", because
                        // N0 rounds and groups with ".".
                        return wert == null || (decimal)wert == 0 ? _FormatiereString(null) : _FormatiereDecimal((decimal?)wert, csvExportSchreiberEigenschaft.NumberFormatInfo, "N0");
                    case "decimal_1":
                        return wert == null || (decimal)wert == 0 ? _FormatiereString(null) : _FormatiereDecimal((decimal?)wert, csvExportSchreiberEigenschaft.NumberFormatInfo, "N1");
                    case "decimal_2":
                    case "decimal_2_agf":
                    case "decimal_2_agf_anb_rabatt":
                        // With the default NumberFormatInfo, 1234.5 gives "1.234,50".
                        return wert == null || (decimal)wert == 0 ? _FormatiereString(null) : _FormatiereDecimal((decimal?)wert, csvExportSchreiberEigenschaft.NumberFormatInfo, "N2");
                    case "boolimage":
                        // Only here can a bool reach the file, as "1" or "0", with null as an
                        // empty cell.
                        return _FormatiereBool((bool?)wert);
                    default:
                        throw new NotImplementedException($"Fehler in CsvExportSchreiber - _FormatiereWerte. Anzeigetyp {typ} ist nicht implementiert.");
                }
            }
            catch (Exception ex)
            {
                // Every error, a wrong cast included, is turned into a plain Exception that keeps
                // only the message; the original type and stack trace are lost.
                throw new Exception($"Fehler in CsvExportSatzErstellerBasis - ErstelleZeileAus. Fehler: {ex.Message}");
            }
        }

        /// <summary>
        /// Formatiert die string-Wert.
        /// </summary>
        protected string _FormatiereString(string wert)
        {
            // null also reaches this method, for example for empty cells, so
            // AlsStringFuerCsvDateien is called on a null string.
            return wert.AlsStringFuerCsvDateien();
        }

        /// <summary>
        /// Formatiert die decimal-Wert.
        /// </summary>
        protected string _FormatiereDecimal(decimal? wert, NumberFormatInfo numberFormatInfo, string format = "N2")
        {
            if (wert != null)
            {
                // The given NumberFormatInfo supplies both separators, so the result does not
                // depend on the thread culture.
                return wert.Value.ToString(format, numberFormatInfo);
            }

            return "";
        }

        /// <summary>
        /// Formatiert die decimal-Wert.
        /// </summary>
        protected string _FormatiereDecimalAsString(decimal? wert, NumberFormatInfo numberFormatInfo)
        {
            return _FormatiereString(_FormatiereDecimal(wert, numberFormatInfo, "N2"));
        }

        /// <summary>
        /// Formatiert die byte-Wert.
        /// </summary>
        protected string _FormatiereByte(byte? wert)
        {
            if (wert != null)
            {
                // "G" gives the plain digits, for example 42 gives "42".
                return wert.Value.ToString("G");
            }

            return "";
        }

        /// <summary>
        /// Formatiert die byte-Wert.
        /// </summary>
        protected string _FormatiereByteAsString(byte? wert)
        {
            return _FormatiereString(_FormatiereByte(wert));
        }

        /// <summary>
        /// Formatiert die int-Wert.
        /// </summary>
        protected string _FormatiereInt(int? wert)
        {
            if (wert != null)
            {
                return wert.Value.ToString("G");
            }

            return "";
        }

        /// <summary>
        /// Formatiert die int-Wert.
        /// </summary>
        protected string _FormatiereIntAsString(int? wert)
        {
            return _FormatiereString(_FormatiereInt(wert));
        }

        /// <summary>
        /// Formatiert die datum-Wert.
        /// </summary>
        protected string _FormatiereDateTime(DateTime? datum, string format)
        {
            if (datum != null)
            {
                // The format uses the current culture, so date separators written as literals,
                // like the "." in dd.MM.yyyy, stay fixed.
                return datum.Value.ToString(format);
            }

            return "";
        }

        /// <summary>
        /// Formatiert die datum-Wert.
        /// </summary>
        protected string _FormatiereDateTimeAsString(DateTime? wert, string format)
        {
            return _FormatiereString(_FormatiereDateTime(wert, format));
        }

        /// <summary>
        /// Formatiert die bool-Wert.
        /// </summary>
        protected string _FormatiereBool(bool? wert)
        {
            if (wert != null)
            {
                // Always 0 or 1, not true/false, so the cell does not depend on the language.
                return wert.Value == false ? "0" : "1";
            }

            return "";
        }

        /// <summary>
        /// Verschiebt die Csv-Export-Datei.
        /// </summary>
        protected void _VerschiebeCsvExport(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            if (_ExportdateiIstNichtHinterlegt(csvExportSchreiberEigenschaft) || _ZielverzeichnisIstNichtHinterlegt())
            {
                return;
            }

            if (_ExportdateiExistiert(csvExportSchreiberEigenschaft))
            {
                // Only the file name is passed, because Dateiname already holds the full temp
                // path.
                _VerschiebeDatei(_VerzeichnisBasisOperationen.BestimmeDateinamen(csvExportSchreiberEigenschaft.Dateiname));
            }
        }

        /// <summary>
        /// Packt und verschiebt die Csv-Export-Datei
        /// </summary>
        protected void _PackeUndVerschiebeCsvExport(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            if (_ExportdateiIstNichtHinterlegt(csvExportSchreiberEigenschaft) || _ZielverzeichnisIstNichtHinterlegt())
            {
                return;
            }

            if (_ExportdateiExistiert(csvExportSchreiberEigenschaft))
            {
                _PackeCsvDatei(csvExportSchreiberEigenschaft);
                // The move takes the archive name from the zipper, so PackeDatei must have set
                // ZipDateiName.
                _VerschiebeDatei(_DateiZipper.ZipDateiName);
            }
        }
        /// <summary>
        /// Packt die Csv-Datei
        /// </summary>
        private void _PackeCsvDatei(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            _DateiZipper.Dateiname = csvExportSchreiberEigenschaft.Dateiname;
            _DateiZipper.PackeDatei();
        }

        /// <summary>
        /// Verschiebt die Datei von _TempVerzeichnis nach _ZielVerzeichnis
        /// </summary>
        /// <param name="dateiname">Der Name der Datei, die verschoben werden soll.</param>
        private void _VerschiebeDatei(string dateiname)
        {
            // For the direct variant both folders are equal, and the file already sits at its
            // final place.
            if (_TempVerzeichnis.Equals(_ZielVerzeichnis))
            {
                return;
            }

            _VerzeichnisBasisOperationen.PruefeUndErstelleVerzeichnisse(_ZielVerzeichnis);

            string dateinameTempMitPfad = _VerzeichnisBasisOperationen.Combine(_TempVerzeichnis, dateiname);
            string dateinameZielMitPfad = _VerzeichnisBasisOperationen.Combine(_ZielVerzeichnis, dateiname);

            _DateiBasisOperationen.DateiVerschieben(dateinameTempMitPfad, dateinameZielMitPfad);
        }

        /// <summary>
        /// Initialisiert den Import von Csv-Satz-Klasse-Daten. Legt die Verzeichnisse und Dateien fest.
        /// </summary>
        /// <param name="datei">Datei</param>
        /// <param name="csvExportSchreiberEigenschaft"></param>
        private void _InitialisiereCsvExportFuer(string datei, CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            _ZielVerzeichnis = _VerzeichnisBasisOperationen.BestimmeVerzeichnis(datei);

            _TempVerzeichnis = _ZielVerzeichnis;
            // The property's Dateiname is replaced by the full path, so the object changes and a
            // second call builds on this path.
            csvExportSchreiberEigenschaft.Dateiname = _VerzeichnisBasisOperationen.Combine(_TempVerzeichnis, _VerzeichnisBasisOperationen.BestimmeDateinamen(datei));

            _LoescheExportdatei(csvExportSchreiberEigenschaft);
        }

        /// <summary>
        /// Initialisiert den Import von Csv-Satz-Klasse-Daten. Ermittelt den _TempVerzeichnis aus den Windows-TEMP-Verzeichnis,
        ///
        /// Legt die Verzeichnisse und Dateien fest.
        /// </summary>
        /// <param name="datei">Datei</param>
        /// <param name="csvExportSchreiberEigenschaft"></param>
        private void _InitialisiereCsvExportUeberTempVerzeichnisFuer(string datei, CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            _ZielVerzeichnis = _VerzeichnisBasisOperationen.BestimmeVerzeichnis(datei);

            _TempVerzeichnis = _VerzeichnisBasisOperationen.ErmittleWindowsTempVerzeichnis();

            // Dateiname now points to the temp folder; the target folder is only kept in
            // _ZielVerzeichnis.
            csvExportSchreiberEigenschaft.Dateiname = _VerzeichnisBasisOperationen.Combine(_TempVerzeichnis, _VerzeichnisBasisOperationen.BestimmeDateinamen(datei));

            // A leftover file is deleted, so the header and rows that follow start a new file.
            _LoescheExportdatei(csvExportSchreiberEigenschaft);
        }

        /// <summary>
        /// Löscht die Exportdatei
        /// </summary>
        private void _LoescheExportdatei(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            if (_ExportdateiExistiert(csvExportSchreiberEigenschaft))
            {
                _DateiBasisOperationen.DateiLoeschen(csvExportSchreiberEigenschaft.Dateiname);
            }
        }

        /// <summary>
        /// Setzt die Zeilen-Liste zurück.
        /// </summary>
        private void _SetzeListeCsvZeilenZurueck()
        {
            _CsvZeilen = new List<string>();
        }

        /// <summary>
        /// true, wenn keine Exportdatei hinterlegt ist.
        /// </summary>
        private bool _ExportdateiIstNichtHinterlegt(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            return string.IsNullOrEmpty(csvExportSchreiberEigenschaft.Dateiname);
        }

        /// <summary>
        /// true, wenn die hinterlegte Exportdatei existiert.
        /// </summary>
        private bool _ExportdateiExistiert(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            return _DateiBasisOperationen.ExistiertDieDatei(csvExportSchreiberEigenschaft.Dateiname);
        }

        /// <summary>
        /// true, wenn das _Zielverzeichnis nicht hinterlegt ist.
        /// </summary>
        private bool _ZielverzeichnisIstNichtHinterlegt()
        {
            return string.IsNullOrEmpty(_ZielVerzeichnis);
        }

        #endregion protected-Methoden
    }

    /// <summary>
    /// Schreibt ein Reflection-Csv-Export.
    ///
    /// Export-Ersteller kann parallel zu einer Liste erstellt werden.
    /// </summary>
    public class CsvExportierer : CsvExportSchreiber, ICsvExportierer
    {
        /// <summary>
        /// Csv-Datei schreiben
        /// </summary>
        public void SchreibeCsvDatei(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            // The file is set up and cleared before the header, so the header is its first line.
            _BereiteCsvExportVor(csvExportSchreiberEigenschaft);
            _SchreibeDateikopf(csvExportSchreiberEigenschaft);

            // The rows follow the header in the same file; Dateiname now holds the full path set
            // by the preparation step.
            _SchreibeAlleCsvZeilen(csvExportSchreiberEigenschaft);
        }

        /// <summary>
        /// mittels Reflection jede Zeile erstellen.
        /// </summary>
        public IEnumerable<CsvExportSchreiberZeile> ErmittleZeilenFuerCsvExport(IReadOnlyCollection<object> liste, string propertyName, string anzeigeTyp)
        {
            var firstItem = liste.FirstOrDefault();
            // An empty list, or a first entry that is null, gives no rows, so no property lookup
            // is needed.
            if (firstItem == null)
            {
                return new CsvExportSchreiberZeile[0];
            }

            // The property is looked up once, on the type of the first entry; all entries must
            // have that type, or GetValue can fail.
            var propertyInfo = _GetPropertyInfo(firstItem, propertyName);

            // wenn der Anzeigetyp falsch geschrieben ist
            if (propertyName == "FormatierteArtikelNr")
            {
                // For this property the type is forced, whatever type was passed in.
                anzeigeTyp = "FormatierteArtikelNr";
            }

            // The result is lazy: property values are read when it is enumerated, so later changes
            // to the list show up there.
            return liste.Select(x => new CsvExportSchreiberZeile { Typ = anzeigeTyp.ToLower(), Wert = GetPropertyWert(x, propertyInfo) });
        }

        /// <summary>
        /// Ermittelt den Namen der Property
        /// </summary>
        public string ErmittlePropertyName(string bindingName, string feldname, string resourceKey)
        {
            // Priority order: binding name, then field name, then resource key; an empty string
            // counts as missing.
            if (!string.IsNullOrEmpty(bindingName))
            {
                return bindingName;
            }

            if (!string.IsNullOrEmpty(feldname))
            {
                return feldname;
            }

            if (!string.IsNullOrEmpty(resourceKey))
            {
                return resourceKey;
            }

            return null;
        }

        /// <summary>
        /// Holt die PropertyInfo
        /// </summary>
        private PropertyInfo _GetPropertyInfo(object src, string propName)
        {
            // The lookup is by exact name; a missing property gives null, which fails later in
            // GetPropertyWert.
            return src.GetType().GetProperty(propName);
        }

        /// <summary>
        /// Holt den Wert der Property
        /// </summary>
        private object GetPropertyWert(object src, PropertyInfo propertyInfo)
        {
            return propertyInfo.GetValue(src, null);
        }

        /// <summary>
        /// Bereitet die Csv-Datei vor.
        /// </summary>
        private void _BereiteCsvExportVor(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            // The flag only decides which folder is written to; both paths delete an existing file
            // first.
            if (csvExportSchreiberEigenschaft.ImTempVerzeichnisSchreiben)
            {
                _BereiteCsvExportUeberTempVerzeichnisVor(csvExportSchreiberEigenschaft.Dateiname, csvExportSchreiberEigenschaft);
            }
            else
            {
                _BereiteCsvExportVor(csvExportSchreiberEigenschaft.Dateiname, csvExportSchreiberEigenschaft);
            }
        }
        /// <summary>
        /// Schreibt eine Kopfzeile in die Datei.
        /// </summary>
        private void _SchreibeDateikopf(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft)
        {
            // Without a header row the file starts with the first data row.
            if (!csvExportSchreiberEigenschaft.KopfZeilenSchreiben)
            {
                return;
            }

            // The headers are formatted as "string", so they get the same quoting as text cells.
            var header = csvExportSchreiberEigenschaft.Spalten.Select(x => x.Kopfzeile).ToList();

            // beim Formatieren den eigenen Typ verwenden, damit kein Fehler geworfen wird.
            var lines = new List<string>
                {
                    string.Join(";", header.Select(x => _FormatiereWerte("string", x, csvExportSchreiberEigenschaft)))
                };

            // This is the first write after the file was deleted, so it starts the file.
            _DateiSchreiber.Schreibe(lines, csvExportSchreiberEigenschaft.Dateiname, csvExportSchreiberEigenschaft.Encoding);
        }
    }

    #endregion openFENNEBEX
}
