using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ElvoNex
{
  /// <summary>
  /// Every writer appends or overwrites in a file whose directory is created first, so missing
  /// folders never cause failure.
  /// </summary>
  public class DateiSchreiber : IDateiSchreiber
  {
    #region Implementation of IDateiSchreiber

    public void Schreibe(String eintrag, String datei, Encoding encoding)
    {
      _ErstelleDateiverzeichnis(datei);

      // A null encoding falls back to the system ANSI code page, not UTF-8.
      encoding = encoding ?? Encoding.Default;

      var streamWriter = new StreamWriter(datei, true, encoding);
      streamWriter.Write(eintrag);
      streamWriter.Close();
    }

    /// <summary>
    /// Schreibt einen Eintrag und fügt einen NewLine an das Ende.
    /// </summary>
    /// <param name="eintrag"></param>
    /// <param name="datei"></param>
    /// <param name="encoding"></param>
    public void SchreibeZeile(String eintrag, String datei, Encoding encoding)
    {
      _ErstelleDateiverzeichnis(datei);

      encoding = encoding ?? Encoding.Default;

      var streamWriter = new StreamWriter(datei, true, encoding);
      streamWriter.WriteLine(eintrag);
      streamWriter.Close();
    }

    public void Schreibe(List<string> liste, string datei, Encoding encoding)
    {
      _ErstelleDateiverzeichnis(datei);

      encoding = encoding ?? Encoding.Default;
      File.AppendAllLines(datei, liste, encoding);
    }

    public void SchreibeAlles(byte[] data, string datei)
    {
      _ErstelleDateiverzeichnis(datei);

      File.WriteAllBytes(datei, data);
    }

    #endregion

    /// <summary>
    /// A bare file name gives an empty directory, which is not created, so such a file is written
    /// in the current directory.
    /// </summary>
    private void _ErstelleDateiverzeichnis(String datei)
    {
      var verzeichnis = _BestimmeVerzeichnis(datei);
      if (!String.IsNullOrEmpty(verzeichnis))
        ErstelleVerzeichnis(verzeichnis);
    }

    public void ErstelleVerzeichnis(String verzeichnis)
    {
      Directory.CreateDirectory(verzeichnis);
    }

    private String _BestimmeVerzeichnis(String datei)
    {
      return Path.GetDirectoryName(datei);
    }
  }
}
