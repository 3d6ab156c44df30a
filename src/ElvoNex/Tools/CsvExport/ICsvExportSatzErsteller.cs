/*
 * Declares formatting one T as a CSV line, with a settable decimal separator.
 */
namespace ElvoNex.Tools.CsvExport
{
    public interface ICsvExportSatzErsteller<T>
    {
        string ErstelleZeileAus(T exportCsv);
        void SetzeDezimaltrennzeichen(string dezimalTrennzeichen);
    }
}
