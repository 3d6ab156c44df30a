/*
 * Writes a byte array to a file through an IFileStreamBereitsteller. The arguments are checked and
 * stored in fields first. Then the stream is opened with FileMode.Create, written and closed, in
 * that order. FileMode.Create truncates an existing file, so the new bytes replace its old
 * content.
 */
using System;

namespace Implementationen
{
  public class DateiErzeuger : IDateiErzeuger
  {
    private readonly IFileStreamBereitsteller _FileStreamBereitsteller;
    private String _DateiName;
    private Byte[] _DateiInhalt;

    /// <summary>
    /// Ctor
    /// </summary>
    public DateiErzeuger()
      : this(new FileStreamBereitsteller()) { }

    /// <summary>
    /// Ctor für Unittest
    /// </summary>
    /// <param name="fileStreamBereitsteller"></param>
    public DateiErzeuger(IFileStreamBereitsteller fileStreamBereitsteller)
    {
      _FileStreamBereitsteller = fileStreamBereitsteller;
    }

    #region Implementation of IDateiErzeuger

    public void SchreibeDatenInDatei(String dateiPfadName, Byte[] bildDaten)
    {
      _PruefeParameter(dateiPfadName, bildDaten);
      _ErzeugeDatei();
    }

    private void _PruefeParameter(String dateiPfadName, Byte[] bildDaten)
    {
      if (String.IsNullOrEmpty(dateiPfadName))
        throw new ArgumentException("dateiPfadName");

      // An empty array passes this check and produces an empty file.
      if (bildDaten == null)
        throw new ArgumentNullException("bildDaten");

      // The values are stored in fields because _ErzeugeDatei takes no parameters, and each call
      // overwrites the values from the call before.
      _DateiInhalt = bildDaten;
      _DateiName = dateiPfadName;
    }

    private void _ErzeugeDatei()
    {
      _FileStreamBereitsteller.Oeffnen(_DateiName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
      _FileStreamBereitsteller.Schreiben(_DateiInhalt);
      _FileStreamBereitsteller.Schliessen();
    }

    #endregion
  }
}
