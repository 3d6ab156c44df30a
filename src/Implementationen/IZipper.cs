/*
 * Declares a DotNetZip zipper configured by properties, with Kompressionsmethode typed as
 * Ionic.Zip CompressionMethod and a single Zippen call.
 */
using Ionic.Zip;

namespace Implementationen
{
    public interface IZipper
    {
        string Dateiname { get; set; }
        string Verzeichnis { get; set; }
        string Passwort { get; set; }
        string Kommentar { get; set; }
        string ZipDateiName { get; }
        CompressionMethod Kompressionsmethode { get; set; }
        void Zippen();
    }
}
