/*
 * Wraps System.IO file, path, directory and zip calls behind the interfaces its regions name,
 * mostly as one-line passthroughs. A few members add logic. Moving onto an existing target first
 * clears its read-only flag and deletes it. Appending bytes chooses between append and create
 * mode. The update search filters a recursive file listing by write time. Temporary files get
 * random names and are retried when a name is already taken. The class holds no state besides its
 * search-pattern constant.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Implementationen
{
  public class DateiBasisOperationen : IDateiBasisOperationen
  {
    private const String _SearchPattern = "*.*";

    public bool ExistiertDieDateiImVerzeichnis(String verzeichnis, string datei)
    {
      return ExistiertDieDatei(Path.Combine(verzeichnis, datei));
    }

    public bool ExistiertDasVerzeichnis(String verzeichnis)
    {
      return Directory.Exists(verzeichnis);
    }

    public void ErstelleVerzeichnis(String verzeichnis)
    {
      if (ExistiertDasVerzeichnis(verzeichnis))
        return;

      Directory.CreateDirectory(verzeichnis);
    }

    public FileInfo HoleFileInfo(string datei)
    {
      return new FileInfo(datei);
    }

    public FileSystemInfo HoleFileSystemInfo(String datei)
    {
      return new FileInfo(datei);
    }

    public bool ExistiertDieDatei(String datei)
    {
      return File.Exists(datei);
    }

    public Boolean IstDieZieldateiAktuell(String quellDatei, String zielDatei)
    {
      // The target counts as current when it was written no earlier than the source, so equal
      // timestamps return true and a target one second older returns false.
      return File.GetLastWriteTime(quellDatei).CompareTo(File.GetLastWriteTime(zielDatei)) <= 0;
    }

    public bool IstDieDateiJuengerAls(string datei, DateTime datum)
    {
      // Only strictly later times count: a file written exactly at datum returns false.
      return File.GetLastWriteTime(datei).CompareTo(datum) > 0;
    }

    public void DateiKopieren(String quellDatei, String zielDatei)
    {
      // The true flag overwrites an existing target instead of throwing.
      File.Copy(quellDatei, zielDatei, true);
    }

    public void DateiLoeschen(String datei)
    {
      File.Delete(datei);
    }

    public void SchreibschutzEntfernen(string datei)
    {
      // Only the ReadOnly bit is cleared and all other attributes are kept; a missing file is
      // ignored.
      if (File.Exists(datei))
        File.SetAttributes(datei, File.GetAttributes(datei) & ~FileAttributes.ReadOnly);
    }

    public String ErmittleDateiVersion(String datei)
    {
      return FileVersionInfo.GetVersionInfo(datei).FileVersion;
    }

    public DateTime ErmittleDateiErstellDatum(String datei)
    {
      return File.GetCreationTime(datei);
    }

    public void DateiVerschieben(string quellDatei, string zielDatei)
    {
      // File.Move throws when the target exists, so the target is deleted first, and File.Delete
      // refuses a read-only file, so that flag is cleared before the delete.
      if (File.Exists(zielDatei))
      {
        File.SetAttributes(zielDatei, File.GetAttributes(zielDatei) & ~FileAttributes.ReadOnly);
        File.Delete(zielDatei);
      }

      File.Move(quellDatei, zielDatei);
    }

    #region Implementation of IDateiOperationen

    public StreamReader LeseDatei(String dateiname)
    {
      return new StreamReader(dateiname);
    }

    public FileStream OeffenDatei(string dateiname, FileMode fm, FileAccess fa)
    {
      return new FileStream(dateiname, fm, fa);
    }

    public FileStream OeffenDatei(String dateiname, FileMode fm, FileAccess fa, FileShare fs, Int32 buffersize)
    {
      return new FileStream(dateiname, fm, fa, fs, buffersize);
    }

    #region Implementation of IDateiOperationenEx

    public Byte[] LeseDateiBytes(String dateiname)
    {
      return File.ReadAllBytes(dateiname);
    }

    public String AendereDateiExtension(String dateiname, String extension)
    {
      return Path.ChangeExtension(dateiname, extension);
    }

    #endregion

    #region Implementation of IPfadOperationen

    public String FuegeZusammen(String verzeichnis, String datei)
    {
      return Path.Combine(verzeichnis, datei);
    }

    #endregion

    #region Implementation of IDateiLeser

    public string LeseDateiAus(string datei)
    {
      return File.ReadAllText(datei);
    }

    #endregion

    #region Implementation of IDateiSchreiber

    public void SchreibeByteArrayInDatei(string datei, Byte[] daten)
    {
      File.WriteAllBytes(datei, daten);
    }

    public void SchreibeUndFuegeByteArrayInDatei(string datei, Byte[] daten)
    {
      // With Append, the bytes go after the existing content; a missing file is created new, so
      // the data always follows whatever the file already held.
      var mode = ExistiertDieDatei(datei) ? FileMode.Append : FileMode.OpenOrCreate;

      using (var writeStream = new FileStream(datei, mode, FileAccess.Write))
      {
        writeStream.Write(daten, 0, daten.Length);
        writeStream.Close();
      }
    }

    public void SchreibeStringInDatei(String datei, String daten)
    {
      File.WriteAllText(datei, daten);
    }

    public void SchreibeStringInDatei(string datei, string daten, Encoding encoding)
    {
      File.WriteAllText(datei, daten, encoding);
    }

    #endregion

    #region Implementation of IVerzeichnisBasisOperationen

    public IList<string> HoleAlleAktualisiertenDateien(string pfad, DateTime letztesAenderungsdatum)
    {
      // Zuerst einen Verzeichnisdeskriptor erzeugen,
      // der auf das zu durchsuchende Verzeichnis zeigt:
      var dirInfo = new DirectoryInfo(pfad);

      // AllDirectories walks every subfolder, and the *.* pattern matches every file name.
      IEnumerable<FileInfo> fileList = dirInfo.
        EnumerateFiles(_SearchPattern, SearchOption.AllDirectories);

      // The bound is inclusive, so a file written exactly at letztesAenderungsdatum is included,
      // unlike in IstDieDateiJuengerAls.
      IEnumerable<FileInfo> q = fileList.
        Where(file => file.LastWriteTime >= letztesAenderungsdatum);

      // ToList runs the lazy enumeration right here, so access errors from the search are raised
      // in this method and not later at the caller.
      return q.Select(file => file.FullName).ToList();
    }

    public bool ErstelleLeereDatei(String dateiname)
    {
      var fileInfo = new FileInfo(dateiname);
      // FileInfo.Create replaces an existing file with an empty one, and the stream is closed at
      // once so the file is not left open.
      var fileWriter = fileInfo.Create();
      fileWriter.Close();

      return File.Exists(dateiname);
    }

    public void VerzeichnisLoeschen(string verzeichnisPfad, bool recursive = false)
    {
      // Without recursive, Directory.Delete throws if the folder still has any content.
      if (recursive)
        Directory.Delete(verzeichnisPfad, true);
      else
        Directory.Delete(verzeichnisPfad);
    }

    public void ZipDateiEntpacken(string zipDateinameMitPfad, string entpackenPfad)
    {
      // This overload does not overwrite: it throws if a file it has to extract already exists at
      // the target.
      ZipFile.ExtractToDirectory(zipDateinameMitPfad, entpackenPfad);
    }

    public string HolePfadWurzel(string dateinameMitPfad)
    {
      return Path.GetPathRoot(dateinameMitPfad);
    }

    public DriveInfo[] HoleAlleLaufwerkeInfos()
    {
      return DriveInfo.GetDrives();
    }

    #endregion

    #endregion

    #region Implementation of IDateiOperationenEx

    public String ErstelleTemporaereDatei(String pfad)
    {
      return ErstelleTemporaereDatei(pfad, "tmp");
    }

    /// <summary>
    /// Erstellt eine temporäre Datei und gibt den kompletten Pfad zurück.
    /// </summary>
    /// <param name="pfad"></param>
    /// <param name="extension"></param>
    /// <returns></returns>
    public String ErstelleTemporaereDatei(String pfad, String extension)
    {
      // This counter counts name collisions only; the tenth collision ends the loop with an
      // IOException.
      var retryCount = 0;

      while (true)
      {
        var fileName = Path.GetRandomFileName();
        fileName = Path.ChangeExtension(fileName, extension);

        // An empty pfad leaves the bare random name, so the file is created in the current
        // directory.
        if (!String.IsNullOrEmpty(pfad))
          fileName = Path.Combine(pfad, fileName);

        try
        {
          // CreateNew fails when the name exists, so the uniqueness check and the creation are one
          // step; the empty using block closes the new zero-byte file right away.
          using (new FileStream(fileName, FileMode.CreateNew)) {}

          return fileName;
        }
        catch (IOException ex)
        {
          // A name collision is tried again with a new name, up to ten times; any other IO error,
          // such as a missing folder, is passed on.
          if (!File.Exists(fileName))
            throw;
          if (++retryCount == 10)
            throw new IOException("No unique temporary file name is available.", ex);
        }
      }
    }

    #endregion
  }
}
