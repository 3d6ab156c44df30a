/*
 * Declares directory helpers over System.IO: checks for existence and emptiness, creating and
 * deleting directories, listing files as FileSystemInfo, FileInfo or name lists, splitting a path
 * into directory and file name, and looking up the current, Windows and temp directories.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Implementationen
{
    public interface IVerzeichnisBasisOperationen
    {
        /// <summary>
        /// ExistiertDasVerzeichnis and ErstelleVerzeichnis have the same signatures as in
        /// IDateiBasisOperationen.
        /// </summary>
        bool ExistiertDasVerzeichnis(string verzeichnis);
        bool IstDasVerzeichnisLeer(string verzeichnis);
        FileSystemInfo[] ErstelleDateiListeAusDemVerzeichnis(string verzeichnis);
        FileSystemInfo[] ErstelleDateiListeAusDemTopVerzeichnisFuer(string verzeichnis, string suchwert);
        List<string> ErstelleDateiNameListeAusDemTopVerzeichnisFuer(string verzeichnis, string suchwert);
        /// <summary>
        /// Takes a selector from FileSystemInfo to DateTime, so the caller decides which timestamp
        /// orders the returned names.
        /// </summary>
        List<string> ErstelleDateiNameListeAusDemTopVerzeichnisFuer(string verzeichnis, string suchwert, Func<FileSystemInfo, DateTime> orderStatement);
        void ErstelleVerzeichnis(string verzeichnis);
        string ErmittleAktuellesVerzeichnis();
        string BestimmeVerzeichnis(string datei);
        string BestimmeDateinamen(string datei);
        string BestimmeDateinamenOhnePfadUndExtension(string datei);

        string ErmittleWindowsVerzeichnis();
        string ErmittleWindowsTempVerzeichnis();

        IEnumerable<FileInfo> ErstelleDateiListeFuer(string verzeichnis, string dateiMuster);
        DirectoryInfo[] ErstelleUnterVerzeichnisListe(string verzeichnis);
        string Combine(string pfad, string verzeichnis);
        void PruefeUndErstelleVerzeichnisse(string speicherPfad);
        void LoescheVerzeichnis(string pfad);
        List<string> LoescheAusVerzeichnis(string verzeichnis, string muster);
    }
}
