using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Text;
using Implementationen;

namespace ElvoNex.Tools.CsvExport
{
    using Implementationen;

    #region openFENNEBEX
    /// <summary>
    /// Kann zusätzlich zur CsvExportSchreiber-Klasse verwendet werden, um Werter zu schreiben, die von T1-Objekt auf T2-Objekt gewandelt werden müssen.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    public abstract class CsvExportSchreiberBasis<T1, T2> : ICsvExportSchreiber<T1>
    {
        #region private-Methoden
        /// <summary>
        /// Wandler für das Csv-Export-Schreiber
        /// </summary>
        protected readonly ICsvWandler<T1, T2> _CsvExportWandler;

        /// <summary>
        /// Importer für eine Csv-Datei
        /// </summary>
        protected readonly ICsvExportSatzErsteller<T2> _CsvExportSatzErsteller;

        /// <summary>
        /// Verzeichnis-Basis-Operationen
        /// </summary>
        private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;

        /// <summary>
        /// Datei-Basis-Operationen
        /// </summary>
        protected readonly IDateiBasisOperationen _DateiBasisOperationen;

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
        /// Die normale Importdatei
        /// </summary>
        protected string _TempExportdatei;

        /// <summary>
        /// Ziel-Verzeichnis für die Exportdatei
        /// </summary>
        protected string _ZielVerzeichnis;

        /// <summary>
        /// Alle Csv-Zeilen, die geschrieben werden sollen
        /// </summary>
        protected List<string> _CsvZeilen;

        /// <summary>
        /// Cstr
        /// </summary>
        /// <param name="csvExportWandler"></param>
        /// <param name="csvExportSatzErsteller"></param>
        protected CsvExportSchreiberBasis(ICsvWandler<T1, T2> csvExportWandler, ICsvExportSatzErsteller<T2> csvExportSatzErsteller)
            : this
                (csvExportWandler,
                 csvExportSatzErsteller,
                 new VerzeichnisBasisOperationen(),
                 new DateiBasisOperationen(),
                 new DateiSchreiber(),
                 new DateiZipper())
        {
        }

        #endregion private-Methoden

        #region protected-Felder

        #region *Von Aussenstehenden

        /// <summary>
        /// Encoding
        ///
        /// Default: Encoding.Default
        /// </summary>
        private Encoding _Encoding = Encoding.Default;

        #endregion *Von Aussenstehenden

        #region Sonstige

        /// <summary>
        /// Die Anzahl Zeilen pro Schreibvorgang auf die Csv-Kilometerdatei. Somit wird verhindert, dass eine Out of Memory-Exception geworfen wird.
        /// </summary>
        protected int _ZeilenanzahlProSchreibvorgang = 10000;
        #endregion Sonstige

        #endregion protected-Felder

        #region Konstruktor

        /// <summary>
        /// Cstr
        /// </summary>
        protected CsvExportSchreiberBasis(ICsvWandler<T1, T2> csvExportWandler, ICsvExportSatzErsteller<T2> csvExportSatzErsteller, IVerzeichnisBasisOperationen verzeichnisBasisOperationen, IDateiBasisOperationen dateiBasisOperationen, IDateiSchreiber dateiSchreiber, IDateiZipper dateiZipper)
        {
            // The converter and record builder are stored without null checks; a null here only
            // fails later, on the first row written.
            _CsvExportWandler = csvExportWandler;
            _CsvExportSatzErsteller = csvExportSatzErsteller;
            _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
            _DateiBasisOperationen = dateiBasisOperationen;
            _DateiSchreiber = dateiSchreiber;
            _DateiZipper = dateiZipper;
        }

        #endregion Konstruktor

        #region openFENNEBEX

        #region public-Methoden

        /// <summary>
        /// Setzt die Encoding.
        ///
        /// Dies sollte vor der ersten Verwendung aufgerufen werden.
        /// </summary>
        public void SetzeEncoding(Encoding encoding)
        {
            // A null encoding falls back to Encoding.Default, so a file is never written with a
            // null encoding.
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }

            // Bytes already written keep the old encoding, so a change after the first block mixes
            // encodings within one file.
            _Encoding = encoding;
        }
        /// <summary>
        /// Setzt das Dezimaltrennzeichen.
        ///
        /// Dies sollte vor der ersten Verwendung aufgerufen werden.
        /// </summary>
        public void SetzeDezimaltrennzeichen(string dezimalTrennzeichen)
        {
            // The separator belongs to the record builder and is not stored in this class, so it
            // reaches every row built after this call.
            _CsvExportSatzErsteller.SetzeDezimaltrennzeichen(dezimalTrennzeichen);
        }

        /// <summary>
        /// Bereitet die Csv-Export-Datei vor.
        /// </summary>
        /// <param name="datei"></param>
        public void BereiteCsvExportVor(string datei)
        {
            // Paths are set first, because the delete inside the initialisation needs
            // _TempExportdatei.
            _InitialisiereCsvExportFuer(datei);
            // Any rows buffered from an earlier export are discarded, so they never reach the new
            // file.
            _SetzeListeCsvZeilenZurueck();
        }

        /// <summary>
        /// Bereitet die Csv-Export-Datei vor, die über das Temp-Verzeichnis geschrieben wird.
        /// </summary>
        /// <param name="datei"></param>
        public void BereiteCsvExportUeberTempVerzeichnisVor(string datei)
        {
            // Only the temp folder differs from BereiteCsvExportVor; the target folder still comes
            // from the given path.
            _InitialisiereCsvExportUeberTempVerzeichnisFuer(datei);
            _SetzeListeCsvZeilenZurueck();
        }

        /// <summary>
        /// Schreibt eine einzelne Csv-Zeile.
        /// Die einzelnen Zeilen werden in eine Liste zwischengespeichert.
        ///
        /// Wenn die Liste erreicht ist, wird die Liste mit den Zeilen geschrieben.
        /// So wird verhindert, dass bei sehr großen Dateien eine Out of Memory-Exception entsteht.
        /// </summary>
        /// <param name="export"></param>
        public virtual void SchreibeCsvZeile(T1 export)
        {
            // Without a prepared file _CsvZeilen may still be null, so this check runs before any
            // row is built.
            if (_ExportdateiIstNichtHinterlegt())
            {
                throw new InvalidDataException($"CsvExport: Exportdatei ist nicht hinterlegt!");
            }

            // A row built as null is skipped and does not count towards the block size.
            _LeseCsvZeileEin(export);

            // The buffer never holds more than _ZeilenanzahlProSchreibvorgang rows; with 10000,
            // the 10000th row triggers the write.
            if (_CsvZeilen.Count >= _ZeilenanzahlProSchreibvorgang)
            {
                // Only full blocks are written here; the remainder stays buffered until a flush,
                // move or pack call.
                _SchreibeCsvBlock();
            }
        }

        /// <summary>
        /// Schreibt eine Liste von Csv-Zeilen.
        /// Die einzelnen Zeilen werden in eine Liste zwischengespeichert.
        ///
        /// Wenn die Liste erreicht ist, wird die Liste mit den Zeilen geschrieben.
        /// So wird verhindert, dass bei sehr großen Dateien eine Out of Memory-Exception entsteht.
        /// </summary>
        /// <param name="exportListe"></param>
        public void SchreibeAlleCsvZeilen(IEnumerable<T1> exportListe)
        {
            if (_ExportdateiIstNichtHinterlegt())
            {
                throw new InvalidDataException($"CsvExport: Exportdatei ist nicht hinterlegt!");
            }

            // The sequence is enumerated once, so a lazy query runs row by row and never holds all
            // records in memory.
            foreach (var z in exportListe)
            {
                _LeseCsvZeileEin(z);

                if (_CsvZeilen.Count >= _ZeilenanzahlProSchreibvorgang)
                {
                    _SchreibeCsvBlock();
                }
            }

            // Unlike SchreibeCsvZeile, this flushes at the end, so nothing is left buffered after
            // the call.
            SchreibeVorhandeneRestzeilen();
        }

        /// <summary>
        /// 1. Liest die einzelne Csv-Zeile ein.
        /// 2. Stellt die Csv-Zeile fertig.
        /// </summary>
        /// <param name="export"></param>
        protected virtual void _LeseCsvZeileEin(T1 export)
        {
            // Conversion to T2 happens before the text row is built; an exception from either step
            // leaves the buffer unchanged.
            string csvZeile = _CsvExportSatzErsteller.ErstelleZeileAus(_CsvExportWandler.Wandle(export));

            _FuegeZeileAn(csvZeile);
        }

        /// <summary>
        /// Fügt eine neue Zeile an die CsvZeilen-Liste Zeilen an.
        /// </summary>
        /// <param name="zeile">Csv-Zeile</param>
        protected virtual void _FuegeZeileAn(string zeile)
        {
            // A null row is dropped silently, which lets the record builder leave a record out.
            if (zeile == null)
            {
                return;
            }

            _CsvZeilen.Add(zeile);
        }

        /// <summary>
        /// Schreibt die einzelnen Csv-Zeilen als Block in die Datei und setzt die Csv-Zeilen-Liste zurück.
        /// </summary>
        private void _SchreibeCsvBlock()
        {
            // Each block goes to the same file, so DateiSchreiber must append rather than
            // overwrite for multi-block exports.
            _DateiSchreiber.Schreibe(_CsvZeilen, _TempExportdatei, _Encoding);

            // A new list replaces the written one, so the old block can be freed.
            _SetzeListeCsvZeilenZurueck();
        }

        /// <summary>
        /// Verschiebt die Csv-Exportdatei vom Temp-Verzeichnis ins Ziel-Verzeichnis
        /// </summary>
        public void VerschiebeCsvExport()
        {
            if (_ExportdateiIstNichtHinterlegt() || _ZielverzeichnisIstNichtHinterlegt())
            {
                return;
            }

            // Buffered rows are written before the existence check, so an export smaller than one
            // block still creates the file and is moved.
            _SchreibeVorhandeneRestzeilen();

            if (_ExportdateiExistiert())
            {
                // Only the file name is passed; _VerschiebeDatei joins it to the temp and target
                // folders.
                _VerschiebeDatei(_VerzeichnisBasisOperationen.BestimmeDateinamen(_TempExportdatei));
            }
        }

        /// <summary>
        /// Packt und verschiebt die Csv-Export-Datei
        /// </summary>
        public void PackeUndVerschiebeCsvExport()
        {
            if (_ExportdateiIstNichtHinterlegt() || _ZielverzeichnisIstNichtHinterlegt())
            {
                return;
            }

            // The flush must come before packing, or the archive would miss the last partial
            // block.
            _SchreibeVorhandeneRestzeilen();

            if (_ExportdateiExistiert())
            {
                _PackeUndVerschiebeCsvExport();
            }
        }

        /// <summary>
        /// Packt und verschiebt die Datei.
        /// </summary>
        private void _PackeUndVerschiebeCsvExport()
        {
            _PackeCsvDatei();
            // The archive, not the CSV, is moved; the name is read from the zipper after packing.
            _VerschiebeDatei(_DateiZipper.ZipDateiName);
        }

        /// <summary>
        /// Schreibt die restlichen Zeilen, die noch nicht geschrieben wurden.
        /// </summary>
        public void SchreibeVorhandeneRestzeilen()
        {
            _SchreibeVorhandeneRestzeilen();
        }

        /// <summary>
        /// Schreibt die restlichen Zeilen, die noch nicht geschrieben wurden.
        /// </summary>
        private void _SchreibeVorhandeneRestzeilen()
        {
            // Nothing is written for an empty buffer, so no file is created when there are no
            // rows.
            if (_CsvZeilen == null || !_CsvZeilen.Any())
            {
                return;
            }

            _SchreibeCsvBlock();
        }

        /// <summary>
        /// Erstellt eine leere Datei, wenn noch keine Datei angelegt wurde.
        /// </summary>
        public void SchreibeLeereDateiWennNichtVorhanden()
        {
            _SchreibeLeereDateiWennNichtVorhanden();
        }

        /// <summary>
        /// Schreibt die leere Datei, wenn noch keine Datei erstellt wurde.
        /// </summary>
        private void _SchreibeLeereDateiWennNichtVorhanden()
        {
            // An existing file is left as it is, so rows already written are never lost.
            if (_ExportdateiExistiert())
            {
                return;
            }

            // An empty string is written so that later move or pack steps find a file even when
            // there were no rows.
            _DateiSchreiber.Schreibe(string.Empty, _TempExportdatei, _Encoding);
        }

        #endregion public-Methoden

        #region private-Methoden

        /// <summary>
        /// Packt die Csv-Datei
        /// </summary>
        private void _PackeCsvDatei()
        {
            // The zipper takes the full temp path; its own ZipDateiName is used afterwards for the
            // move.
            _DateiZipper.Dateiname = _TempExportdatei;
            _DateiZipper.PackeDatei();
        }

        /// <summary>
        /// Verschiebt die Datei von _TempVerzeichnis nach _ZielVerzeichnis
        /// </summary>
        /// <param name="dateiname">Der Name der Datei, die verschoben werden soll.</param>
        private void _VerschiebeDatei(string dateiname)
        {
            // With the direct variant both folders are the same, so there is nothing to move.
            if (_TempVerzeichnis.Equals(_ZielVerzeichnis))
            {
                return;
            }

            // The target folder is created if needed, so a move into a folder that does not exist
            // yet can succeed.
            _VerzeichnisBasisOperationen.PruefeUndErstelleVerzeichnisse(_ZielVerzeichnis);

            string dateinameTempMitPfad = _VerzeichnisBasisOperationen.Combine(_TempVerzeichnis, dateiname);
            string dateinameZielMitPfad = _VerzeichnisBasisOperationen.Combine(_ZielVerzeichnis, dateiname);

            _DateiBasisOperationen.DateiVerschieben(dateinameTempMitPfad, dateinameZielMitPfad);
        }

        /// <summary>
        /// Initialisiert den Import von Csv-Satz-Klasse-Daten. Legt die Verzeichnisse und Dateien fest.
        /// </summary>
        /// <param name="datei">Datei</param>
        private void _InitialisiereCsvExportFuer(string datei)
        {
            _ZielVerzeichnis = _VerzeichnisBasisOperationen.BestimmeVerzeichnis(datei);

            // Without a temp folder the file is written straight to its final place, which makes
            // the later move a no-op.
            _TempVerzeichnis = _ZielVerzeichnis;
            _TempExportdatei = _VerzeichnisBasisOperationen.Combine(_TempVerzeichnis, _VerzeichnisBasisOperationen.BestimmeDateinamen(datei));

            // An old file of the same name is deleted first, because blocks are added to the file
            // and would otherwise follow its old content.
            _LoescheExportdatei();
        }

        /// <summary>
        /// Initialisiert den Import von Csv-Satz-Klasse-Daten. Ermittelt den _TempVerzeichnis aus den Windows-TEMP-Verzeichnis.
        ///
        /// Legt die Verzeichnisse und Dateien fest.
        /// </summary>
        /// <param name="datei">Datei</param>
        private void _InitialisiereCsvExportUeberTempVerzeichnisFuer(string datei)
        {
            _ZielVerzeichnis = _VerzeichnisBasisOperationen.BestimmeVerzeichnis(datei);

            // The file goes to the Windows temp folder and only reaches the target folder through
            // a move or pack call.
            _TempVerzeichnis = _VerzeichnisBasisOperationen.ErmittleWindowsTempVerzeichnis();

            _TempExportdatei = _VerzeichnisBasisOperationen.Combine(_TempVerzeichnis, _VerzeichnisBasisOperationen.BestimmeDateinamen(datei));

            // A leftover file in the temp folder from an earlier run is deleted, so its rows do
            // not end up in this export.
            _LoescheExportdatei();
        }

        /// <summary>
        /// Löscht die Exportdatei
        /// </summary>
        private void _LoescheExportdatei()
        {
            // Deleting only when the file exists avoids a failure on a first run.
            if (_ExportdateiExistiert())
            {
                _DateiBasisOperationen.DateiLoeschen(_TempExportdatei);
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
        private bool _ExportdateiIstNichtHinterlegt()
        {
            // This is the only sign that a Bereite... method has been called; before that the path
            // is null.
            return string.IsNullOrEmpty(_TempExportdatei);
        }

        /// <summary>
        /// true, wenn die hinterlegte Exportdatei existiert.
        /// </summary>
        private bool _ExportdateiExistiert()
        {
            return _DateiBasisOperationen.ExistiertDieDatei(_TempExportdatei);
        }

        /// <summary>
        /// true, wenn das _Zielverzeichnis nicht hinterlegt ist.
        /// </summary>
        private bool _ZielverzeichnisIstNichtHinterlegt()
        {
            return string.IsNullOrEmpty(_ZielVerzeichnis);
        }
        #endregion private-Methoden
        #endregion openFENNEBEX
    }
    #endregion openFENNEBEX
}
