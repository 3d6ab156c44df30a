/*
 * Holds static, writable default strings: two passwords and a database name.
 */
namespace Implementationen
{
  public static class Settings
  {
    public static string sRootPw = "ROOT_PASSWORD_PLACEHOLDER";

    public static string sPw = "PASSWORD_PLACEHOLDER";

    public static string DefaultDb = "DefaultDb";
  }
}
