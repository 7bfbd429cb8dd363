namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Names of the organization entity kinds a search asks for (FindEntitiesRequestDto.Types).
/// </summary>
public static class EntityTypes
{
    public const string User = "user";
    public const string Post = "post";
    public const string Role = "role";
    public const string Unit = "unit";
}
