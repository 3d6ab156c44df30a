/*
 * Appends timestamped entries to a daily log file. The static SchreibeLogEintrag creates one
 * shared instance on its first call and reuses it after that. That instance drops null or empty
 * entries. It prefixes each remaining entry with the time from DatumUhrzeit and passes it to an
 * IDateiSchreiber with a null encoding, so the writer picks its own default. The file name is
 * LogDateinameOhneDatum, then Datum formatted as yyyyMMdd, then .log. Both clock delegates are
 * public fields that can be replaced, and any exception from writing is swallowed.
 */
using System;

namespace ElvoNex
{
  public class LogSchreiberDatei : ILogSchreiberDatei
  {
    private readonly IDateiSchreiber _Schreiber;

    public Func<DateTime> DatumUhrzeit = () => DateTime.Now;

    public Func<DateTime> Datum = () => DateTime.Today;

    public static String LogDateinameOhneDatum = @"C:\IPOS\Logs\DbErrorLog_";

    public LogSchreiberDatei()
    {
      _Schreiber = new DateiSchreiber();
    }

    /// <summary>
    /// Ctor für Unittest
    /// </summary>
    /// <param name="schreiber"></param>
    public LogSchreiberDatei(IDateiSchreiber schreiber)
    {
      _Schreiber = schreiber;
    }

    private static LogSchreiberDatei _LogSchreiber;

    #region Implementation of ILogSchreiberDatei

    public static void SchreibeLogEintrag(string eintrag)
    {
      if (_LogSchreiber == null)
        _LogSchreiber = new LogSchreiberDatei();

      _LogSchreiber.SchreibeLogeintrag(eintrag);
    }

    public void SchreibeLogeintrag(String eintrag)
    {
      if (String.IsNullOrEmpty(eintrag))
        return;

      _Schreibe(eintrag);
    }

    #endregion

    private void _Schreibe(String eintrag)
    {
      var formatiert = _FormatiereEintrag(eintrag, DatumUhrzeit());
      var dateiname = _ErstelleLogdateinamen();

      try
      {
        _Schreiber.Schreibe(formatiert, dateiname, null);
      }
      catch (Exception)
      {
        // Ignorieren, da Schreiben in Logdatei nicht erfolgreich war.
      }
    }

    private string _ErstelleLogdateinamen()
    {
      return LogDateinameOhneDatum + Datum().ToString("yyyyMMdd") + ".log";
    }

    private static String _FormatiereEintrag(String eintrag, DateTime datumZeit)
    {
      // Each entry ends with one CRLF, so an append that adds no newline of its own still gives
      // one line per entry.
      return datumZeit.ToString("dd.MM.yyyy HH:mm:ss") + " " + eintrag + "\r\n";
    }
  }
}
