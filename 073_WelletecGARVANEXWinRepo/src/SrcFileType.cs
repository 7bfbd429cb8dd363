using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.WinRepo
{
    /// <summary>
    /// Where the files of a Windows repository come from, numbered after the PackageFileType values
    /// (WebRepository reports PostgreSqlWeb as its package file type).
    /// </summary>
    public enum SrcFileType
    {
        Folder = PackageFileType.Zip,
        PostgreSqlWeb = PackageFileType.Zip + 1
    }
}
