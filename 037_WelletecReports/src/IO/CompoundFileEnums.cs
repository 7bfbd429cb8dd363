namespace Welletec.Reports.IO;

/// <summary>
/// Compound file format version; V4 is meant for large files.
/// </summary>
internal enum CompoundFileVersion
{
    V3 = 3,

    /// <summary>
    /// For large files
    /// </summary>
    V4 = 4
}

/// <summary>
/// Sector Types
/// </summary>
internal enum SectorType
{
    /// <summary>
    /// Kinds of sectors inside a compound file.
    /// </summary>
    Normal,
    Mini,
    FAT,
    DIFAT, //Double indirect FAT
    RangeLock,
    Directory
}

/// <summary>
/// Directory Entry Types
/// </summary>
internal enum DirectoryEntryType
{
    /// <summary>
    /// Kinds of directory entries; Invalid is 0 and is the default.
    /// </summary>
    Invalid,
    Storage,
    Stream,
    Lockbytes,
    Property,
    Root
}
