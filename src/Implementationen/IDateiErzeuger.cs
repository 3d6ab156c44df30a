/*
 * Declares writing a byte array to a file at a given path.
 */
namespace Implementationen
{
    public interface IDateiErzeuger
    {
        void SchreibeDatenInDatei(string dateiPfadName, byte[] bildDaten);
    }
}
