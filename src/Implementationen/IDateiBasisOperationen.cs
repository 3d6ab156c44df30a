/*
 * Declares file helpers over System.IO: existence checks, copying, moving and deleting, reading as
 * text, bytes or stream, writing bytes or strings, version and date queries, zip extraction, drive
 * listing and temporary file creation. Most members take path strings, and the returned
 * StreamReader and FileStream are both IDisposable.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Implementationen
{
    public interface IDateiBasisOperationen
    {
        bool ExistiertDieDatei(string datei);
        bool ExistiertDieDateiImVerzeichnis(string verzeichnis, string datei);

        bool ExistiertDasVerzeichnis(string verzeichnis);
        void ErstelleVerzeichnis(string verzeichnis);

        bool IstDieZieldateiAktuell(string quellDatei, string zielDatei);
        bool IstDieDateiJuengerAls(string datei, DateTime datum);

        void DateiKopieren(string quellDatei, string zielDatei);
        void DateiLoeschen(string datei);
        void SchreibschutzEntfernen(string datei);
        string ErmittleDateiVersion(string datei);
        DateTime ErmittleDateiErstellDatum(string datei);
        void DateiVerschieben(string quellDatei, string zielDatei);
        StreamReader LeseDatei(string dateiname);
        FileStream OeffenDatei(string dateiname, FileMode fm, FileAccess fa);
        /// <summary>
        /// Adds FileShare and a buffer size to the shorter overload, which leaves both to the
        /// implementation.
        /// </summary>
        FileStream OeffenDatei(string dateiname, FileMode fm, FileAccess fa, FileShare fs, int buffersize);
        byte[] LeseDateiBytes(string dateiname);
        string AendereDateiExtension(string dateiname, string extension);
        FileInfo HoleFileInfo(string datei);
        FileSystemInfo HoleFileSystemInfo(string datei);
        string FuegeZusammen(string verzeichnis, string datei);
        string LeseDateiAus(string datei);
        IList<string> HoleAlleAktualisiertenDateien(string bilderPfad, DateTime letztesAenderungsdatum);
        void SchreibeByteArrayInDatei(string datei, byte[] daten);
        void SchreibeStringInDatei(string datei, string daten);
        /// <summary>
        /// The two-argument overload above leaves the Encoding to the implementation, while this
        /// one lets the caller choose it.
        /// </summary>
        void SchreibeStringInDatei(string datei, string daten, System.Text.Encoding encoding);
        bool ErstelleLeereDatei(string dateiname);
        /// <summary>
        /// recursive is optional and defaults to false when omitted.
        /// </summary>
        void VerzeichnisLoeschen(string verzeichnisPfad, bool recursive = false);
        void ZipDateiEntpacken(string zipDateinameMitPfad, string entpackenPfad);
        string HolePfadWurzel(string dateinameMitPfad);
        DriveInfo[] HoleAlleLaufwerkeInfos();
        string ErstelleTemporaereDatei(string pfad);
        /// <summary>
        /// Overload that takes an extension as well as the path.
        /// </summary>
        string ErstelleTemporaereDatei(string pfad, string extension);
        void SchreibeUndFuegeByteArrayInDatei(string datei, byte[] daten);
    }
}
