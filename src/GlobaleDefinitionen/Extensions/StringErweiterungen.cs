using System;
using System.Text;

namespace GlobaleDefinitionen.Extensions
{
  /// <summary>
  /// String helpers for CSV cells, article numbers and fixed-length fields.
  /// </summary>
  public static class StringErweiterungen
  {
    /// <summary>
    /// Puts the value in double quotes and doubles each quote inside; null gives "".
    /// </summary>
    public static String AlsStringFuerCsvDateien(this String wert)
    {
      return "\"" + (wert ?? String.Empty).Replace("\"", "\"\"") + "\"";
    }

    /// <summary>
    /// Each '#' of the format takes the next character of the number, other characters are
    /// copied; e.g. "123456" with "###.###.###" gives "123.456". Characters of the number left
    /// over at the end of the format are appended.
    /// </summary>
    public static String FormatiereAus(this String artikelNummer, String format)
    {
      if (String.IsNullOrEmpty(format) || String.IsNullOrEmpty(artikelNummer))
        return artikelNummer;

      var ergebnis = new StringBuilder();
      var position = 0;

      foreach (var zeichen in format)
      {
        if (position >= artikelNummer.Length)
          break;

        if (zeichen == '#')
          ergebnis.Append(artikelNummer[position++]);
        else
          ergebnis.Append(zeichen);
      }

      return ergebnis.Append(artikelNummer.Substring(position)).ToString();
    }

    /// <summary>
    /// The first laenge characters, or the whole string when it is shorter.
    /// </summary>
    public static String KuerzeAuf(this String wert, Int32 laenge)
    {
      return wert.Length <= laenge ? wert : wert.Substring(0, laenge);
    }
  }
}
