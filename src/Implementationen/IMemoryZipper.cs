/*
 * Declares password-based conversion of a string value in both directions.
 */
namespace Implementationen
{
    public interface IMemoryZipper
    {
        string Zippe(string password, string wert);
        string EntZippe(string password, string wert);
    }
}
