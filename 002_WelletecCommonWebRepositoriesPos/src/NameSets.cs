// Name sets some repositories use beside Names; every entry points at a Names constant.
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.PostgreSQL;

internal static class DataTables
{
    public const string Posts = Names.Posts.TABLE_NAME;
    public const string PasswordsHistory = Names.PasswordsHistory.TABLE_NAME;
}

internal static class DataColumns
{
    public static class Posts
    {
        public const string Id = Names.Posts.Fields.ID;
        public const string OrgUnitId = Names.Posts.Fields.ORGUNIT_ID;
        public const string Name = Names.Posts.Fields.NAME;
        public const string IsManagerial = Names.Posts.Fields.IS_MANGERIAL;
    }

    public static class PasswordsHistory
    {
        public const string Id = Names.PasswordsHistory.Fields.ID;
        public const string UserId = Names.PasswordsHistory.Fields.USER_ID;
        public const string Password = Names.PasswordsHistory.Fields.PASSWORD;
        public const string CreatedAt = Names.PasswordsHistory.Fields.CREATED_AT;
    }
}

internal static class DataParameters
{
    public static class Posts
    {
        public const string Id = Names.Posts.Params.ID;
        public const string OrgUnitId = Names.Posts.Params.ORGUNIT_ID;
        public const string Name = Names.Posts.Params.NAME;
    }

    public static class PasswordsHistory
    {
        public const string UserId = Names.PasswordsHistory.Params.USER_ID;
    }
}

/// <summary>Column, parameter or property names of one profiles table.</summary>
internal sealed class ProfileNameSet
{
    public string Id { get; init; }
    public string Name { get; init; }
    public string ParentId { get; init; }
    public string ProfileId { get; init; }
    public string ProductId { get; init; }
    public string UserId { get; init; }
    public string NodeId { get; init; }
    public string ValueType { get; init; }
    public string Value { get; init; }
}

/// <summary>Table, Column, Parameter and PropertyName of the profile models, as ProfilesRepository reads them.</summary>
internal static class ProfileNames
{
    internal static readonly ProfileNameSet _ProfileColumns = new() { Id = Names.Profiles.Fields.ID, ProductId = Names.Profiles.Fields.PRODUCT_ID, UserId = Names.Profiles.Fields.USER_ID };
    internal static readonly ProfileNameSet _ProfileParams = new() { Id = Names.Profiles.Params.ID, ProductId = Names.Profiles.Params.PRODUCT_ID, UserId = Names.Profiles.Params.USER_ID };
    internal static readonly ProfileNameSet _NodeColumns = new() { Id = Names.ProfilesNodes.Fields.ID, Name = Names.ProfilesNodes.Fields.NAME, ParentId = Names.ProfilesNodes.Fields.PARENT_ID, ProfileId = Names.ProfilesNodes.Fields.PROFILE_ID };
    internal static readonly ProfileNameSet _NodeParams = new() { Id = Names.ProfilesNodes.Params.ID, Name = Names.ProfilesNodes.Params.NAME, ParentId = Names.ProfilesNodes.Params.PARENT_ID, ProfileId = Names.ProfilesNodes.Params.PROFILE_ID };
    internal static readonly ProfileNameSet _ParameterColumns = new() { Id = Names.ProfilesParameters.Fields.ID, Name = Names.ProfilesParameters.Fields.NAME, NodeId = Names.ProfilesParameters.Fields.NODE_ID, ValueType = Names.ProfilesParameters.Fields.VALUE_TYPE, Value = Names.ProfilesParameters.Fields.VALUE };
    internal static readonly ProfileNameSet _ParameterParams = new() { Id = Names.ProfilesParameters.Params.ID, Name = Names.ProfilesParameters.Params.NAME, NodeId = Names.ProfilesParameters.Params.NODE_ID, ValueType = Names.ProfilesParameters.Params.VALUE_TYPE, Value = Names.ProfilesParameters.Params.VALUE };

    extension(Profile)
    {
        public static string Table => Names.Profiles.TABLE_NAME;
        public static ProfileNameSet Column => _ProfileColumns;
        public static ProfileNameSet Parameter => _ProfileParams;
        public static ProfileNameSet PropertyName => _ProfileColumns;
    }

}

internal static class ProfileNodeNames
{
    extension(ProfileNode)
    {
        public static string Table => Names.ProfilesNodes.TABLE_NAME;
        public static ProfileNameSet Column => ProfileNames._NodeColumns;
        public static ProfileNameSet Parameter => ProfileNames._NodeParams;
        public static ProfileNameSet PropertyName => ProfileNames._NodeColumns;
    }

}

internal static class ProfileParameterNames
{
    extension(ProfileParameter)
    {
        public static string Table => Names.ProfilesParameters.TABLE_NAME;
        public static ProfileNameSet Column => ProfileNames._ParameterColumns;
        public static ProfileNameSet Parameter => ProfileNames._ParameterParams;
        public static ProfileNameSet PropertyName => ProfileNames._ParameterColumns;
    }
}
