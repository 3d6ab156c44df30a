/*
 * Declares comparing two file paths, returning a bool and an out fehlerInfo string.
 */
namespace ElvoNex.Tools.Dateisystem
{
    public interface IDateiVergleicher
    {
        bool Vergleich(string fileA, string fileB, out string fehlerInfo);
    }
}
