/*
 * Declares a generic CSV writer with setters for encoding and decimal separator, two preparation
 * methods that take a path, writers for one T or an IEnumerable<T>, and methods that move, pack,
 * flush or create the output.
 */
using System.Collections.Generic;
using System.Text;

namespace ElvoNex.Tools.CsvExport
{
    public interface ICsvExportSchreiber<T>
    {
        void SetzeEncoding(Encoding encoding);
        void SetzeDezimaltrennzeichen(string dezimalTrennzeichen);
        void BereiteCsvExportVor(string datei);
        void BereiteCsvExportUeberTempVerzeichnisVor(string datei);
        void SchreibeCsvZeile(T export);
        void SchreibeAlleCsvZeilen(IEnumerable<T> exportListe);
        void PackeUndVerschiebeCsvExport();
        void VerschiebeCsvExport();
        void SchreibeVorhandeneRestzeilen();
        void SchreibeLeereDateiWennNichtVorhanden();
    }
}
