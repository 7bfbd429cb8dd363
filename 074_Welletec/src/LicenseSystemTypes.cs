using Welletec.Guardant;

namespace Welletec
{
    /// <summary>
    /// One licence system (Guardant or HASP) serving one feature. Every call returns a status code:
    /// 0 on success, a negative extended code or the system's own code (see LicenseStatusDescription).
    /// </summary>
    internal interface ILicenseSystem
    {
        int Login();

        int Logout();

        int GetStatus();

        /// <summary>
        /// Systems without a licence report give an empty report and <see cref="LicenseSystemErrors.UnknownError"/>.
        /// </summary>
        int GetInfo(out GuardantInfo info)
        {
            info = new GuardantInfo { ErrorMessage = LicenseStatusDescription.Get((int)LicenseSystemErrors.UnknownError) };
            return (int)LicenseSystemErrors.UnknownError;
        }
    }

    /// <summary>
    /// Licence system named by the "system" key of license.ini.
    /// </summary>
    public enum LicenseSystemType
    {
        Guardant,
        Hasp
    }

    /// <summary>
    /// Status codes of this library itself (the negative ones are the extended codes of LicenseStatusDescription).
    /// </summary>
    public enum LicenseSystemErrors
    {
        Unchecked = -8,
        UnknownError = -7,
        FailedToConnectToLicenseServer = -6,
        IncorrectPort = -5,
        IncorrectHost = -4,
        IncorrectProvider = -3,
        FailedToReadConfig = -2,
        ConfigAccessDenied = -1,
        StatusOk = 0
    }

    /// <summary>
    /// Licence states that Welletec.Protect maps to its ProtectStatus.
    /// </summary>
    public enum LicenseStatus : uint
    {
        SUCCESS = 0,
        E_unchecked = 1,
        E_entitleNotFound = 2,
        E_productNotFound = 14,
        E_evaluationExpired = 27
    }
}
