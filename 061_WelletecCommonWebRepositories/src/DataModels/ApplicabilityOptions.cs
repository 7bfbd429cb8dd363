using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Applicability bits of an attribute (Attribute.Applicability), one per entity kind as in EntityType.
/// </summary>
public static class ApplicabilityOptions
{
    public const byte Unit = (byte)EntityType.Unit;
    public const byte Post = (byte)EntityType.Post;
    public const byte Role = (byte)EntityType.Role;
    public const byte User = (byte)EntityType.User;
}
