/*
 * Gives each test class instance its own empty folder under the system temp directory, created in
 * the constructor and removed with everything in it on Dispose.
 */
using System;
using System.IO;

namespace ElvoNex.Tests
{
  /// <summary>
  /// A fresh folder per test class instance, deleted afterwards.
  /// </summary>
  public abstract class TempVerzeichnis : IDisposable
  {
    protected readonly string _Verzeichnis = Path.Combine(Path.GetTempPath(), "ElvoNexTests", Guid.NewGuid().ToString("N"));

    protected TempVerzeichnis()
    {
      Directory.CreateDirectory(_Verzeichnis);
    }

    protected string _Pfad(params string[] teile)
    {
      return Path.Combine(_Verzeichnis, Path.Combine(teile));
    }

    public void Dispose()
    {
      // Attributes are reset first because a recursive Directory.Delete fails on read-only files.
      foreach (var datei in Directory.GetFiles(_Verzeichnis, "*", SearchOption.AllDirectories))
        File.SetAttributes(datei, FileAttributes.Normal);
      Directory.Delete(_Verzeichnis, true);
    }
  }
}
