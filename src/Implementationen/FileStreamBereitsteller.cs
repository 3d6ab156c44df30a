/*
 * Keeps one FileStream between calls so that opening, writing and closing can be separate steps.
 * Schreiben and Schliessen throw if Oeffnen has never succeeded.
 */
using System;
using System.IO;

namespace Implementationen
{
  public class FileStreamBereitsteller : IFileStreamBereitsteller
  {
    private FileStream _DateiStrom;

    #region Implementation of IFileStreamBereitsteller

    public virtual void Oeffnen(String dateiName, FileMode dateiModus, FileAccess dateiZugriff)
    {
      if (String.IsNullOrEmpty(dateiName))
        throw new Exception("Dateiname leer");

      // Opening again closes the earlier stream before replacing it.
      if (_DateiStrom != null)
        _DateiStrom.Close();
      _DateiStrom = new FileStream(dateiName, dateiModus, dateiZugriff);
    }

    public virtual void Schreiben(Byte[] daten)
    {
      _PruefeDateiStrom();

      // The whole array is written; a null array throws when its Length is read.
      _DateiStrom.Write(daten, 0, daten.Length);
    }

    public virtual void Schliessen()
    {
      _PruefeDateiStrom();

      // Closing keeps the reference, so a later Schreiben without a new Oeffnen gets past the null
      // check and reaches the closed stream.
      _DateiStrom.Close();
    }

    private void _PruefeDateiStrom()
    {
      if (_DateiStrom == null)
        throw new Exception("Dateistrom null");
    }

    #endregion
  }
}
