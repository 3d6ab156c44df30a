/*
 * Declares extracting a file into a target directory, with an optional password.
 */
namespace Implementationen
{
    public interface IDateiEntpacker
    {
        void Entpacke(string datei, string zielverzeichnis, string passwort = "");
    }
}
