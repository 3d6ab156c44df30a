/*
 * Wraps directory and path calls from System.IO and Environment, mostly as one-line passthroughs.
 * The listing methods build a new DirectoryInfo on every call and look only at the given folder,
 * not its subfolders. The check-then-act methods create or delete a folder only when that is
 * needed. LoescheAusVerzeichnis deletes matching files one by one and collects the error messages
 * instead of stopping at the first failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Implementationen
{
  public class VerzeichnisBasisOperationen : IVerzeichnisBasisOperationen
  {
    #region Implementation of IVerzeichnisBasisOperationen

    public bool ExistiertDasVerzeichnis(String verzeichnis)
    {
      return Directory.Exists(verzeichnis);
    }

    /// <summary>
    /// Prüft ob ein Verzeichnis leer ist.
    /// </summary>
    /// <param name="verzeichnis">Verzeichnis zu prüfen.</param>
    /// <returns></returns>
    public bool IstDasVerzeichnisLeer(string verzeichnis)
    {
      var fileList = ErstelleDateiListeAusDemVerzeichnis(verzeichnis);

      // GetFileSystemInfos lists subfolders as well as files, so a folder holding only an empty
      // subfolder is not empty; a missing folder throws instead of returning true.
      return fileList.Length == 0;
    }

    public FileSystemInfo[] ErstelleDateiListeAusDemVerzeichnis(string verzeichnis)
    {
      var directoryInfo = new DirectoryInfo(verzeichnis);

      return directoryInfo.GetFileSystemInfos();
    }

    public FileSystemInfo[] ErstelleDateiListeAusDemTopVerzeichnisFuer(string verzeichnis, string suchwert)
    {
      var directoryInfo = new DirectoryInfo(verzeichnis);

      return directoryInfo.GetFileSystemInfos(suchwert, SearchOption.TopDirectoryOnly);
    }

    public List<String> ErstelleDateiNameListeAusDemTopVerzeichnisFuer(string verzeichnis, string suchwert)
    {
      return ErstelleDateiNameListeAusDemTopVerzeichnisFuer(verzeichnis, suchwert, null);
    }

    public List<String> ErstelleDateiNameListeAusDemTopVerzeichnisFuer(String verzeichnis, String suchwert, Func<FileSystemInfo, DateTime> orderStatement)
    {
      var fileList = ErstelleDateiListeAusDemTopVerzeichnisFuer(verzeichnis, suchwert);

      // An empty match returns a new empty list before any sorting is attempted.
      if (fileList.Length == 0)
        return new List<string>();

      if (orderStatement == null)
        return fileList.Select(datei => datei.FullName).ToList();

      // Sorts by the given date key with the newest first; with last write time as the key, the
      // most recently written entry comes first.
      return fileList.OrderByDescending(orderStatement).Select(datei => datei.FullName).ToList();
    }

    public DirectoryInfo[] ErstelleUnterVerzeichnisListe(String verzeichnis)
    {
      var directoryInfo = new DirectoryInfo(verzeichnis);

      return directoryInfo.GetDirectories();
    }

    public void ErstelleVerzeichnis(String verzeichnis)
    {
      Directory.CreateDirectory(verzeichnis);
    }

    public string ErmittleAktuellesVerzeichnis()
    {
      return Directory.GetCurrentDirectory();
    }

    public string BestimmeVerzeichnis(string datei)
    {
      return Path.GetDirectoryName(datei);
    }

    public string BestimmeDateinamen(string datei)
    {
      return Path.GetFileName(datei);
    }

    public string BestimmeDateinamenOhnePfadUndExtension(string datei)
    {
      return Path.GetFileNameWithoutExtension(datei);
    }

    public string ErmittleWindowsVerzeichnis()
    {
      // Tries SystemRoot, then WinDir, and takes the fixed default only when both variables are
      // missing or empty.
      var windir = Environment.GetEnvironmentVariable("SystemRoot");

      if (String.IsNullOrEmpty(windir))
        windir = Environment.GetEnvironmentVariable("WinDir");

      if (String.IsNullOrEmpty(windir))
        windir = @"C:\WINDOWS";

      return windir;
    }

    public string ErmittleWindowsTempVerzeichnis()
    {
      return Path.GetTempPath();
    }

    public IEnumerable<FileInfo> ErstelleDateiListeFuer(String verzeichnis, String dateiMuster)
    {
      var directoryInfo = new DirectoryInfo(verzeichnis);
      var erg = new List<FileInfo>();
      // The pattern may hold several masks separated by commas; for example, "*.txt, *.log" gives
      // *.txt and *.log after trimming. Each mask searches the top folder only, and the results
      // are appended in mask order, so a file that matches two masks appears twice.
      var formate = dateiMuster.Split(',');

      foreach (var format in formate)
        erg.AddRange(directoryInfo.EnumerateFiles(format.Trim()));

      return erg;
    }

    public String Combine(string pfad, string verzeichnis)
    {
      return Path.Combine(pfad, verzeichnis);
    }

    public void PruefeUndErstelleVerzeichnisse(String pfad)
    {
      if (ExistiertDasVerzeichnis(pfad))
        return;

      ErstelleVerzeichnis(pfad);
    }

    public void LoescheVerzeichnis(String pfad)
    {
      if (!ExistiertDasVerzeichnis(pfad))
        return;

      // Deletes the folder with all its content; a folder that does not exist is skipped without
      // an error.
      Directory.Delete(pfad, true);
    }

    #endregion

    public List<String> LoescheAusVerzeichnis(String verzeichnis, String muster)
    {
      var fehler = new List<String>();
      
      // Only the top folder is searched. A failed delete does not stop the loop: its message is
      // collected and the next file is tried.
      foreach (var datei in Directory.EnumerateFiles(verzeichnis, muster))
      {
        var fehlerInfo = _LoescheDatei(datei);

        if (!String.IsNullOrWhiteSpace(fehlerInfo))
          fehler.Add(fehlerInfo);
      }

      return fehler;
    }

    private String _LoescheDatei(String datei)
    {
      try
      {
        File.Delete(datei);

        return String.Empty;
      }
      catch(Exception ex)
      {
        // Only the message is kept, so the caller gets one text for each failed file, and an empty
        // list when every delete succeeded.
        return ex.Message;
      }
    }
  }
}
