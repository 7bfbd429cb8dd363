using System;

namespace Welletec.GARVANEX.Common
{
  /// <summary>
  /// Wraps System.Version so that all four parts are non-negative.
  /// </summary>
  public class VersionInfo : IComparable<VersionInfo>, IComparable
  {
    #region public        

    public Version? Version { get; set; } = new Version();

    #region Init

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

    private void GetVersionInfo(int Major, int Minor = 0, int Build = 0, int Revision = 0)
    {
      try
      {
        // A negative part throws here; the exception is swallowed and Version keeps its initial
        // value.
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

    public int Major => Version?.Major ?? 0;
    public int Minor => Version?.Minor ?? 0;

    /// <summary>
    /// The version as major.minor.build, with .revision only when it is not 0.
    /// </summary>
    public string ToStringEx()
    {
      var v = Version ?? new Version();
      return v.ToString(v.Revision > 0 ? 4 : v.Build >= 0 ? 3 : 2);
    }

    /// <summary>
    /// Four characters, one per part (the part plus UnicodeBase), so that byte-order ("C")
    /// comparison of two codes orders them as the versions. No part gives a NUL character,
    /// which PostgreSQL text cannot hold.
    /// </summary>
    public string ToUnicode()
    {
      var v = Version ?? new Version();
      return new string(new[] { v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0) }
        .Select(p => (char)(UnicodeBase + p)).ToArray());
    }

    /// <summary>Reverses ToUnicode; a code that is not four characters gives 0.0.0.0.</summary>
    public static VersionInfo FromUnicode(string? code)
    {
      if (code == null || code.Length != 4) return new VersionInfo(0, 0, 0, 0);
      var p = code.Select(c => Math.Max(0, c - UnicodeBase)).ToArray();
      return new VersionInfo(p[0], p[1], p[2], p[3]);
    }

    private const int UnicodeBase = 0x30;

    /// <summary>Orders by the four parts; null comes first.</summary>
    public int CompareTo(VersionInfo? other) => other is null ? 1 : (Version ?? new Version()).CompareTo(other.Version ?? new Version());
    int IComparable.CompareTo(object? obj) => CompareTo(obj as VersionInfo);

    public static bool operator >(VersionInfo? a, VersionInfo? b) => a is not null && a.CompareTo(b) > 0;
    public static bool operator <(VersionInfo? a, VersionInfo? b) => b > a;
    public static bool operator >=(VersionInfo? a, VersionInfo? b) => !(a < b);
    public static bool operator <=(VersionInfo? a, VersionInfo? b) => !(a > b);
    /// <summary>Equal when all four parts are (IsEquals); two nulls are equal.</summary>
    public static bool operator ==(VersionInfo? a, VersionInfo? b) => a is null ? b is null : a.IsEquals(b);
    public static bool operator !=(VersionInfo? a, VersionInfo? b) => !(a == b);
    public override bool Equals(object? obj) => obj is VersionInfo v && IsEquals(v);

    public bool IsEquals(VersionInfo vi)
    {
      if (vi != null &&
        Version.Major == vi.Version.Major &&
        Version.Minor == vi.Version.Minor &&
        Version.Build == vi.Version.Build &&
        Version.Revision == vi.Version.Revision)
        return true;
      else return false;
    }

    /// <summary>
    /// Hashes the same four parts that IsEquals compares.
    /// </summary>
    public override int GetHashCode()
    {
      return this.Version.GetHashCode();
    }

    #endregion
  }
}
