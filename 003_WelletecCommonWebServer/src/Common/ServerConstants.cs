// Constants and small types the server's files use.
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Server
{
    /// <summary>Attribute applicability bits (the EntityType flags) as bytes.</summary>
    internal static class AttributeApplicability
    {
        public const byte Unit = (byte)EntityType.Unit;
        public const byte Post = (byte)EntityType.Post;
        public const byte OrgRole = (byte)EntityType.Role;
        public const byte User = (byte)EntityType.User;
    }

    internal static class Constants
    {
        public static class StatusCodes
        {
            public const int BadRequest = Microsoft.AspNetCore.Http.StatusCodes.Status400BadRequest;
            public const int NotFound = Microsoft.AspNetCore.Http.StatusCodes.Status404NotFound;
        }
    }

    /// <summary>Delivery methods of the one-time password (User.Mfa); 0 is none.</summary>
    internal static class Mfa
    {
        public const byte None = 0;
    }

    internal static class MfaMode
    {
        public const byte Disabled = Mfa.None;
    }

    /// <summary>Message types whose data a synchronization error does not keep.</summary>
    internal static class MessageActionTypes
    {
        public const ActionType Remove = ActionType.Unknown;
    }

    /// <summary>A requested object does not exist (answered with 404).</summary>
    internal class NotFoundException(string message) : Exception(message);

    /// <summary>Hash formats of passwords imported from other products (Loodsman stores the number in the hash).</summary>
    internal enum PasswordHashVersion
    {
        SqlServer2005 = 1,
        SqlServer2012 = 2,
        MsSqlSha1 = 3,
        MsSqlSha512 = 4,
        PgSqlMd5 = 5,
        PgSqlScramSha256 = 6,
        PgNotHashed = 7,
        Oracle = 8,
        Oracle11g = 9,
    }
}
