/*
 * Declares a disposable line writer that is initialised with a file name, an append flag and an
 * Encoding.
 */
using System;

namespace Implementationen
{
    public interface IStreamWriterBereitsteller : IDisposable
    {
        void SchreibeZeile(string daten);
        void Schliessen();
        void Initialisiere(string dateiName, bool anfuegen, System.Text.Encoding encoding);
    }
}
