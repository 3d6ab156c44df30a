/*
 * Declares a directory walk by file pattern, plus an AktuelleDatei event that carries the sender
 * and a file string.
 */
namespace Implementationen
{
    public delegate void AktuelleDatei(object sender, string aktuelleDatei);

    public interface IVerzeichnisBearbeiter
    {
        event AktuelleDatei MeldeAktuelleDatei;
        void Durchlaufe(string verzeichnis, string dateiMuster);
    }
}
