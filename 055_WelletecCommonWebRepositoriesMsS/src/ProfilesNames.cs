// Table, column, parameter and procedure names the MS SQL repositories use.
namespace Welletec.Common.Web.Repositories.MsSQL;

internal static class TableNames
{
    public const string Profiles = "Profiles";
    public const string ProfilesNodes = "ProfilesNodes";
    public const string ProfilesParameters = "ProfilesParameters";
}

internal static class FieldNames
{
    public const string Id = "Id";
    public const string Name = "Name";
    public const string NodeId = "NodeId";
    public const string ParentId = "ParentId";
    public const string ProductId = "ProductId";
    public const string ProfileId = "ProfileId";
    public const string UserId = "UserId";
    public const string Value = "Value";
    public const string ValueType = "ValueType";
}

internal static class ParameterNames
{
    public const string Id = "@Id";
    public const string Name = "@Name";
    public const string NewName = "@NewName";
    public const string NodeId = "@NodeId";
    public const string ParentId = "@ParentId";
    public const string Path = "@Path";
    public const string ProductId = "@ProductId";
    public const string ProfileId = "@ProfileId";
    public const string UserId = "@UserId";
    public const string Value = "@Value";
    public const string ValueType = "@ValueType";
}

internal static class Procedures
{
    public const string GetProfilesNodeIdByPath = "GetProfilesNodeIdByPath";
}

/// <summary>Names of the PasswordsHistory table and its columns, read through nameof.</summary>
internal sealed class PasswordsHistory
{
    public int Id { get; set; }
    public Guid UserId { get; set; }
    public string Password { get; set; }
    public DateTime CreatedAt { get; set; }
}

/// <summary>Name of the Posts table, read through nameof.</summary>
internal static class Posts
{
}
