/*
 * Declares paired string-to-string Encrypt and Decrypt methods that each take one value.
 */
namespace Implementationen.Verschluesselung
{
    public interface ICryptoProvider
    {
        string Encrypt(string value);
        string Decrypt(string value);
    }
}
