/*
 * Wraps System.Version so that the string and Version constructors store all four components.
 * Components that System.Version reports as -1 become 0, so "1.2" is held as 1.2.0.0.
 */
using System;

namespace Welletec.GARVANEX.Common
{
  public class VersionInfo
  {
    #region public        

    public Version? Version { get; set; } = new Version();

    #region Init

    /// <summary>
    /// Passing any argument here, null included, ignores it and keeps the initial 0.0 value. A bare
    /// new VersionInfo() binds to the parameterless constructor instead.
    /// </summary>
    public VersionInfo(object? obj = null)
    {
    }

    public VersionInfo() { }
    public VersionInfo(string Version)
    {
      GetVersionInfo(Version);
    }

    public VersionInfo(Version Version)
    {
      GetVersionInfo(Version);
    }

    public VersionInfo(int Major, int Minor = 0, int Build = 0, int Revision = 0)
    {
      GetVersionInfo(Major, Minor, Build, Revision);
    }

    #endregion

    #region Private

    private void GetVersionInfo(string Version)
    {
      // A malformed string makes new Version throw, and the exception leaves the constructor.
      GetVersionInfo(new Version(Version));
    }

    private void GetVersionInfo(Version Version)
    {
      var major = Version.Major < 0 ? 0 : Version.Major;
      var minor = Version.Minor < 0 ? 0 : Version.Minor;
      var build = Version.Build < 0 ? 0 : Version.Build;
      var revision = Version.Revision < 0 ? 0 : Version.Revision;
      this.Version = new Version(major, minor, build, revision);
    }

    /// <summary>
    /// Negative components make the Version constructor throw, and the empty catch swallows it, so
    /// VersionInfo(-1) stays at 0.0.
    /// </summary>
    private void GetVersionInfo(int Major, int Minor = 0, int Build = 0, int Revision = 0)
    {
      try
      {
        Version = new Version(Major, Minor, Build, Revision);
      }
      catch { }
    }

    #endregion

    #endregion

    #region public

    public override string ToString()
    {
      return Version.ToString();
    }

    public bool IsEquals(VersionInfo vi)
    {
      // All four components must match. A default 0.0 instance has build and revision -1, so it is
      // not equal to one built from "0.0", which holds 0.0.0.0.
      if (vi != null &&
        Version.Major == vi.Version.Major &&
        Version.Minor == vi.Version.Minor &&
        Version.Build == vi.Version.Build &&
        Version.Revision == vi.Version.Revision)
        return true;
      else return false;
    }

    public override int GetHashCode()
    {
      return this.Version.GetHashCode();
    }

    #endregion
  }
}
