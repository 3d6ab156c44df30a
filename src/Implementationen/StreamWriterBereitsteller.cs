using System;
using System.IO;
using System.Text;

namespace Implementationen
{
  /// <summary>
  /// Holds one writer; SchreibeZeile and Schliessen throw "StreamWriter null" before initialisation
  /// or after Dispose.
  /// </summary>
  public class StreamWriterBereitsteller : IStreamWriterBereitsteller, IDisposable
  {
    private StreamWriter _StreamWriter;

    public StreamWriterBereitsteller() { }

    public StreamWriterBereitsteller(String dateiName, Boolean anfuegen, Encoding encoding)
    {
      if (String.IsNullOrEmpty(dateiName))
        throw new Exception("Dateiname leer");

      _StreamWriter = new StreamWriter(dateiName, anfuegen, encoding);
    }

    #region Implementation of IDateiWriter

    /// <summary>
    /// Unlike the constructor, the name is not checked here; an already open writer is closed
    /// before it is replaced.
    /// </summary>
    public void Initialisiere(String dateiName, Boolean anfuegen, Encoding encoding)
    {
      Dispose();
      _StreamWriter = new StreamWriter(dateiName, anfuegen, encoding);
    }

    public virtual void SchreibeZeile(string daten)
    {
      _PruefeStreamWriter();

      _StreamWriter.WriteLine(daten);
    }

    public virtual void Schliessen()
    {
      _PruefeStreamWriter();
      _StreamWriter.Close();
    }

    private void _PruefeStreamWriter()
    {
      if (_StreamWriter == null)
        throw new Exception("StreamWriter null");
    }

    #endregion

    #region Implementation of IDisposable

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // Dispose can be called repeatedly because the field is nulled afterwards.
      if (_StreamWriter != null)
        _StreamWriter.Dispose();
      _StreamWriter = null;
    }

    #endregion
  }
}
