// Role names the server's tokens carry (JwtFactory: "User", "Admin", "SuperUser") and media types, under the names its controllers use.
namespace Welletec.Common.Web.Security
{
    public static class AuthorizationRoles
    {
        public const string User = "User";
        public const string Admin = "Admin";
        public const string SuperUser = "SuperUser";
    }

    public static class AscConstants
    {
        public const string MimeTypeJson = "application/json";
    }
}

namespace Welletec.Common.Web.Server
{
    internal static class AuthorizationHelper
    {
        public const string User = Security.AuthorizationRoles.User;
        public const string Admin = Security.AuthorizationRoles.Admin;
    }
}

namespace Welletec.Common.Web.Server.DataModels
{
    internal static class Role
    {
        public const string User = Security.AuthorizationRoles.User;
        public const string Admin = Security.AuthorizationRoles.Admin;
        public const string RoleSuperUser = Security.AuthorizationRoles.SuperUser;
    }
}

namespace Welletec.Common.Web.Server.Administration
{
    internal static class Roles
    {
        public const string SuperUser = Security.AuthorizationRoles.SuperUser;
    }
}
