/*
 * Account model for XML storage in which the password exists only as encrypted text in
 * PasswordData. Password decrypts and encrypts through CryptographyTools on each access.
 * UserAccountDto carries the identity and role fields without any password. The Create overloads
 * and CreateSafeCopy move data between the two forms and into a PasswordHash.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Tools.User
{
    [XmlRoot("userAccount")]
    public class UserAccount : IUserAccount
    {
        public static UserAccount Create(bool integratedSecurity, string userName)
        {
            return new UserAccount
            {
                IntegratedSecurity = integratedSecurity,
                UserName = userName
            };
        }

        public static UserAccount Create(string userName, string password)
        {
            return new UserAccount
            {
                IntegratedSecurity = false,
                UserName = userName,
                Password = password
            };
        }

        /// <summary>
        /// No password comes from the DTO, so the new account's PasswordData stays null and
        /// Password reads as empty.
        /// </summary>
        public static UserAccount Create(UserAccountDto account)
        {
            return new UserAccount
            {
                IntegratedSecurity = account.IntegratedSecurity,
                RoleId = account.RoleId,
                UserName = account.UserName,
                RoleName = account.RoleName
            };
        }

        /// <summary>
        /// SetPassword is called on the given hash with the decrypted password, and that same
        /// object becomes the copy's PasswordHash. The copy carries no PasswordData, so its
        /// Password reads as empty.
        /// </summary>
        public static UserAccount CreateSafeCopy(UserAccount source, PasswordHash hash)
        {
            hash.SetPassword(source.Password);

            return new UserAccount
            {
                IntegratedSecurity = source.IntegratedSecurity,
                RoleId = source.RoleId,
                RoleName = source.RoleName,
                UserName = source.UserName,
                PasswordHash = hash
            };
        }

        /// <summary>
        /// The attribute is written "IntegratedSecurity" here but "integratedSecurity" in
        /// UserAccountDto. XML names are case-sensitive, so one type's XML does not fill the other
        /// type's flag.
        /// </summary>
        [XmlAttribute("IntegratedSecurity")]
        public bool IntegratedSecurity { get; set; }

        [XmlAttribute("userName")]
        public string UserName { get; set; }

        [XmlAttribute("roleId")]
        public Guid RoleId { get; set; }

        [XmlAttribute("roleName")]
        public string RoleName { get; set; }

        /// <summary>
        /// Excluded from XML, so only the encrypted PasswordData is serialized.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                string password = string.Empty;

                // A decryption failure is logged, and an empty string is returned instead of
                // throwing.
                try
                {
                    if (!string.IsNullOrEmpty(PasswordData))
                    {
                        password = CryptographyTools.DecryptText(PasswordData);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex);
                }

                return password;
            }
            set
            {
                // Null or empty clears the stored data. An encryption failure also leaves it empty
                // and is logged, so the previous value is not kept.
                if (string.IsNullOrEmpty(value))
                {
                    PasswordData = string.Empty;
                    return;
                }

                try
                {
                    PasswordData = CryptographyTools.EncryptText(value);
                }
                catch (Exception ex)
                {
                    PasswordData = string.Empty;
                    Logger.Current.Error(ex);
                }
            }
        }

        [XmlAttribute("passwordData")]
        public string PasswordData { get; set; }

        public PasswordHash PasswordHash { get; set; }
    }

    [Serializable]
    [XmlRoot("userAccount")]
    public class UserAccountDto : IUserAccount
    {
        public UserAccountDto()
        {
            // This is also the value left after Read when the integratedSecurity attribute is
            // missing, because XmlSerializer runs this constructor first.
            IntegratedSecurity = true;
        }

        /// <summary>
        /// Copies only the flag and user name; RoleName stays null and RoleId stays Guid.Empty.
        /// </summary>
        public UserAccountDto(IUserAccount other) 
            : this()
        {
            IntegratedSecurity = other.IntegratedSecurity;
            UserName = other.UserName;
        }

        [XmlAttribute("integratedSecurity")]
        public bool IntegratedSecurity { get; set; }

        [XmlAttribute("userName")]
        public string UserName { get; set; }

        [XmlAttribute("roleName")]
        public string RoleName { get; set; }

        [XmlAttribute("roleId")]
        public Guid RoleId { get; set; }

        public static UserAccountDto Read(string xml)
        {
            var serializer = new XmlSerializer(typeof(UserAccountDto));
            using (var reader = new StringReader(xml))
            {
                return (UserAccountDto)serializer.Deserialize(reader);
            }
        }

        public string Write()
        {
            var serializer = new XmlSerializer(typeof(UserAccountDto));
            // Because the target is a StringWriter, the XML declaration states encoding utf-16.
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, this);

                return writer.ToString();
            }
        }
    }
}
