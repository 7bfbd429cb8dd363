namespace Welletec.Polynom.Web.Core.Settings
{
    /// <summary>
    /// Settings contract for token signing key files and token lifetimes, both lifetimes in
    /// minutes.
    /// </summary>
    public interface IAuthenticationSettings
    {

        string PrivateKeyPath { get; set; }

 
        string PublicKeyPath { get; set; }
        /// <summary>
        /// Token expire time (min.)
        /// </summary>

        int TokenExpires { get; set; }

        /// <summary>
        /// Refresh token expire time (min.)
        /// </summary>
        int RefreshTokenExpires { get; set; }
    }
}
