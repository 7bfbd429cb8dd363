using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbTools
{
    /// <summary> A login as the server tools read it from the server's catalog. </summary>
    internal class UserInfo : LoginInfo
    {
        public UserInfo(string userName, bool isWindowsAuthorization, bool isDisabled)
            : base(userName, isWindowsAuthorization, isDisabled)
        {
        }
    }
}
