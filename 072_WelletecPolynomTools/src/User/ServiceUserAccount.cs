using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.User
{
    /// <summary>
    /// Учётная запись, от имени которой работает сервис.
    /// </summary>
    [XmlRoot("serviceUser")]
    public class ServiceUserAccount : UserAccount
    {
        public ServiceUserAccount()
        {
        }

        public ServiceUserAccount(ServiceUserAccount other)
        {
            if (other == null)
                return;
            IntegratedSecurity = other.IntegratedSecurity;
            UserName = other.UserName;
            RoleId = other.RoleId;
            RoleName = other.RoleName;
            PasswordData = other.PasswordData;
        }
    }
}
