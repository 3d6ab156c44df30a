/*
 * Declares a zipper configured by properties: set the file or directory, password, comment and
 * compression, call PackeDatei or PackeVerzeichnis, then read ZipDateiName and ArchiveErstellt.
 */
namespace Implementationen
{
    public interface IDateiZipper
    {
        string Kommantar { get; set; }
        string Passwort { get; set; }
        string Dateiname { get; set; }
        string Verzeichnis { get; set; }
        string ZipDateiName { get; }
        short Kompressionsmethode { get; set; }
        bool ArchiveErstellt { get; }
        void PackeDatei();
        void PackeVerzeichnis();
    }
}
