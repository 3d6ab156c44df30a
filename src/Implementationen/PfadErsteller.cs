/*
 * Makes sure a folder exists and then gives the current Windows user Modify rights on it by adding
 * an access rule. The rights step runs even when the folder already existed. Any failure in that
 * step is swallowed, so the public method throws only from folder creation.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Implementationen
{
  public class PfadErsteller : IPfadErsteller
  {
    #region Implementation of IPfadErsteller

    public void ErstellePfadWennErNichtExistiert(String pfad)
    {
      if (!Directory.Exists(pfad))
        Directory.CreateDirectory(pfad);

      _SetzeBerechtigungen(pfad);
    }

    #endregion

    private void _SetzeBerechtigungen(String pfad)
    {
      try
      {
        var currentIdentity = WindowsIdentity.GetCurrent();

        if (currentIdentity == null)
          return;

        var sid = currentIdentity.User;

        if (sid == null)
          return;

        IdentityReference identity = sid.Translate(typeof (NTAccount));
        var pathInfo = new DirectoryInfo(pfad);
        var directorySecurity = pathInfo.GetAccessControl();

        directorySecurity.AddAccessRule(
          new FileSystemAccessRule(
            identity,
            FileSystemRights.Modify,
            AccessControlType.Allow));

        pathInfo.SetAccessControl(directorySecurity);
      }
      catch
      {
      }
    }
  }
}
