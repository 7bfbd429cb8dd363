using System.Globalization;
using System.Resources;

namespace Welletec.Common.Web.Integration.AUI
{
    /// <summary>Texts of the authentication dialogs (src/Resources.resx).</summary>
    public static class Resources
    {
        private static ResourceManager _ResourceManager;
        internal static CultureInfo Culture { get; set; }

        public static ResourceManager ResourceManager => _ResourceManager ??= new ResourceManager(typeof(Resources));

        private static string GetString(string resourceKey) => ResourceManager.GetString(resourceKey, Culture) ?? string.Empty;

        public static string AuthenticationDialogTitle => GetString(nameof(AuthenticationDialogTitle));
        public static string Welcome => GetString(nameof(Welcome));
        public static string Connect => GetString(nameof(Connect));
        public static string ChangePasswordDialogTitle => GetString(nameof(ChangePasswordDialogTitle));
        public static string PasswordExpired => GetString(nameof(PasswordExpired));
        public static string NewPassword => GetString(nameof(NewPassword));
        public static string PasswordConfirmation => GetString(nameof(PasswordConfirmation));
        public static string Change => GetString(nameof(Change));
        public static string CertificateRegistration => GetString(nameof(CertificateRegistration));
        public static string CertificateRegistrationDescription => GetString(nameof(CertificateRegistrationDescription));
        public static string Register => GetString(nameof(Register));
        public static string ProductsKitNotSelected => GetString(nameof(ProductsKitNotSelected));
        public static string UserNameNotSpecified => GetString(nameof(UserNameNotSpecified));
        public static string PasswordNotSpecified => GetString(nameof(PasswordNotSpecified));
        public static string PasswordsDoNotMatch => GetString(nameof(PasswordsDoNotMatch));
        public static string CertificateNotSelected => GetString(nameof(CertificateNotSelected));
        public static string NoCertificates => GetString(nameof(NoCertificates));
    }
}
