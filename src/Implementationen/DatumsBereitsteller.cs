/*
 * Gives the current time through a replaceable delegate, which Reset points back to DateTime.Now.
 */
using System;

namespace Implementationen
{
  public static class DatumsBereitsteller
  {
    public static void Reset()
    {
      Jetzt = () => DateTime.Now;
    }

    public static Func<DateTime> Jetzt = () => DateTime.Now;
  }
}
