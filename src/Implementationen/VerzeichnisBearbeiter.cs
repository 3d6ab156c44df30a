/*
 * Lists the files of a folder that match a pattern and raises MeldeAktuelleDatei with each file's
 * full path. Durchlaufe checks and stores the parameters, creates the folder through
 * IVerzeichnisBasisOperationen, builds the file list and then reports each entry. Because of that
 * order, a missing folder is created and simply reports no files instead of causing an error. The
 * parameters and the list are kept in fields between these steps.
 */
using System.Collections.Generic;
using System.IO;
using ElvoNex;

namespace Implementationen
{
  public class VerzeichnisBearbeiter : IVerzeichnisBearbeiter
  {
    private readonly IVerzeichnisBasisOperationen _VerzeichnisBasisOperationen;
    private IEnumerable<FileInfo> _DateiListe;
    private string _Verzeichnis;
    private string _DateiMuster;

    public event AktuelleDatei MeldeAktuelleDatei;

    /// <summary>
    /// Ctor
    /// </summary>
    public VerzeichnisBearbeiter()
    : this(ElvoNex.BasisFabrik.VerzeichnisBasisOperationen) { }

    /// <summary>
    /// Ctor für Unittest
    /// </summary>
    public VerzeichnisBearbeiter(IVerzeichnisBasisOperationen verzeichnisBasisOperationen)
    {
      _VerzeichnisBasisOperationen = verzeichnisBasisOperationen;
    }

    #region Implementation of IVerzeichnisBearbeiter

    public void Durchlaufe(string verzeichnis, string dateiMuster)
    {
      _PruefeUndSpeichereParameter(verzeichnis, dateiMuster);
      _ErstelleDateiListe();
      _DurchlaufeDieDateiListeUndMeldeJedeDatei();
    }

    private void _PruefeUndSpeichereParameter(string verzeichnis, string dateiMuster)
    {
      if (string.IsNullOrEmpty(verzeichnis))
        throw new System.ArgumentException("verzeichnis");

      if (string.IsNullOrEmpty(dateiMuster))
        dateiMuster = "*.*";

      _Verzeichnis = verzeichnis;
      _DateiMuster = dateiMuster;
    }

    private void _ErstelleDateiListe()
    {
      _VerzeichnisBasisOperationen.ErstelleVerzeichnis(_Verzeichnis);

      _DateiListe = _VerzeichnisBasisOperationen.ErstelleDateiListeFuer(_Verzeichnis, _DateiMuster);
    }

    private void _DurchlaufeDieDateiListeUndMeldeJedeDatei()
    {
      // Guards against a null list returned by the injected operations object.
      if (_DateiListe == null)
        return;

      foreach (var datei in _DateiListe)
      {
        _MeldeAktuelleDatei(this, datei.FullName);
      }
    }

    #endregion

    protected void _MeldeAktuelleDatei(object sender, string aktuelleDatei)
    {
      // With no subscriber, the files are still listed but nothing is reported.
      if (MeldeAktuelleDatei != null)
        MeldeAktuelleDatei(sender, aktuelleDatei);
    }
  }
}
