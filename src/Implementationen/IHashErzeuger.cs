/*
 * Declares producing a keyed string hash and checking data against a given value.
 */
namespace Implementationen
{
    public interface IHashErzeuger
    {
        string ErzeugeFuer(string daten, string schluessel);
        bool SindDieDatenUnveraendert(string daten, string schluessel, string vergleich);
    }
}
