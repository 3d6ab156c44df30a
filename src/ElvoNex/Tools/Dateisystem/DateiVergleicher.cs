/*
 * Compares two files byte by byte and reports the reason for a mismatch through the out parameter.
 * A missing file and unequal lengths are rejected first, from file metadata alone. After that both
 * files are read side by side in 128-byte blocks, and the first differing block returns false.
 * fehlerInfo is empty exactly when true is returned.
 */
using System;
using System.IO;
using System.Linq;

namespace ElvoNex.Tools.Dateisystem
{
  public class DateiVergleicher : IDateiVergleicher
  {
    #region Implementation of IDateiVergleicher

    public bool Vergleich(String fileA, String fileB, out string fehlerInfo)
    {
      FileInfo fileInfoA = null;
      FileInfo fileInfoB = null;
      var bufferA = new byte[128]; // 128 Byte per block.
      var bufferB = new byte[128]; // 128 Byte per block.
      var readedBytes = 0;

      fehlerInfo = String.Empty;

      if (!File.Exists(fileA))
      {
        fehlerInfo = String.Format("Die Datei '{0}' konnte nicht gefunden werden!", fileA);
        return false;
      }

      if (!File.Exists(fileB))
      {
        fehlerInfo = String.Format("Die Datei '{0}' konnte nicht gefunden werden!", fileB);
        return false;
      }

      fileInfoA = new FileInfo(fileA);
      fileInfoB = new FileInfo(fileB);
      
      if (fileInfoA.Length != fileInfoB.Length)
      {
        fehlerInfo = String.Format("Die Dateien '{0}' und '{1}' sind ungleich lang!", fileA, fileB);
        return false;
      }

      // This message is set before the loop so that any early return inside the loop carries it;
      // it is cleared only after every block has matched.
      fehlerInfo = String.Format("Die Dateien '{0}' und '{1}' sind ungleich!", fileA, fileB);

      using (var inputA = new BinaryReader(File.OpenRead(fileA)))
      using (var inputB = new BinaryReader(File.OpenRead(fileB)))
      {
        while ((readedBytes = inputA.Read(bufferA, 0, 128)) > 0)
        {
          inputB.Read(bufferB, 0, 128);

          if (readedBytes == 128)
          {
            if (!bufferA.SequenceEqual(bufferB))
              return false;
          }
          else
          {
            // A short last block leaves stale bytes from the earlier block in both buffers, so
            // only the first readedBytes bytes are compared; for example, a 300-byte file is read
            // as blocks of 128, 128 and 44 bytes.
            if (!bufferA.Take(readedBytes).ToArray().SequenceEqual(bufferB.Take(readedBytes).ToArray()))
              return false;
          }
        }
      }

      fehlerInfo = String.Empty;
      return true;
    }

    #endregion
  }
}
