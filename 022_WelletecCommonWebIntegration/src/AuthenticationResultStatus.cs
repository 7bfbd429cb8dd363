namespace Welletec.Common.Web.Integration
{
    /// <summary>Authentication result status.</summary>
    public enum AuthenticationResultStatus
    {
        /// <summary>
        /// Only failure is negative; positive values mean a further second-factor step is needed.
        /// </summary>
        Failed = -1,            // User authentication failed.
        Success = 0,            // Successful user authentication.
        SecondFactorRequired = 1,           // User requires second-factor authentication.
        SecondFactorRegistrationRequired = 2 // User needs to register for second-factor authentication.
    }
}
