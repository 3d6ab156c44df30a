/*
 * Declares writing a CSV file from a CsvExportSchreiberEigenschaft, building
 * CsvExportSchreiberZeile rows from an object collection, and resolving a property name.
 */
using System.Collections.Generic;

namespace ElvoNex.Tools.CsvExport
{
    public interface ICsvExportierer
    {
        void SchreibeCsvDatei(CsvExportSchreiberEigenschaft csvExportSchreiberEigenschaft);
        IEnumerable<CsvExportSchreiberZeile> ErmittleZeilenFuerCsvExport(IReadOnlyCollection<object> retouren, string propertyName, string anzeigeTyp);
        string ErmittlePropertyName(string bindingName, string feldname, string resourceKey);
    }
}
