using System.Collections.Generic;
using System.Text;

namespace ElvoNex
{
    /// <summary>
    /// Writes text, lines or bytes to a file; missing folders are created first.
    /// </summary>
    public interface IDateiSchreiber
    {
        void Schreibe(string eintrag, string datei, Encoding encoding);
        void SchreibeZeile(string eintrag, string datei, Encoding encoding);
        /// <summary>
        /// Appends the lines to the file.
        /// </summary>
        void Schreibe(List<string> liste, string datei, Encoding encoding);
        /// <summary>
        /// Replaces the file's content with data.
        /// </summary>
        void SchreibeAlles(byte[] data, string datei);
    }
}
