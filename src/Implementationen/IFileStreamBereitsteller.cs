/*
 * Declares opening a file stream with mode and access, writing bytes to it, and closing it.
 */
using System.IO;

namespace Implementationen
{
    public interface IFileStreamBereitsteller
    {
        void Oeffnen(string dateiName, FileMode dateiModus, FileAccess dateiZugriff);
        void Schliessen();
        void Schreiben(byte[] daten);
    }
}
