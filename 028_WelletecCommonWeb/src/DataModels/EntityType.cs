namespace Welletec.Common.Web.DataModels;

/// <summary>
/// The type of entity.
/// </summary>
[Flags]
public enum EntityType : byte
{
    /// <summary>
    /// Flags in a byte: Unit | User is 0x09; eight bits cap members.
    /// </summary>
    Unknown = 0,

    Unit = 0x01,

    Post = 0x02,

    Role = 0x04,

    User = 0x08,
}
