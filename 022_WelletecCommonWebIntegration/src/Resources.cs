/*
 * Serves localized strings from the resources bound to the Resources type, looked up in the
 * optional Culture.
 */
using System.Globalization;
using System.Resources;

namespace Welletec.Common.Web.Integration
{
    public static class Resources
    {
        private static ResourceManager? _ResourceManager;
        internal static CultureInfo? Culture { get; set; }

        public static ResourceManager ResourceManager
        {
            // Built on first access and reused afterwards.
            get { return _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources))); }
        }

        /// <summary>
        /// With a null Culture, ResourceManager falls back to the current UI culture; a missing key
        /// returns defaultValue.
        /// </summary>
        private static string? GetString(string resourceKey, string? defaultValue = null) => ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
        /// <summary>
        /// The empty-string default means a missing key returns an empty string rather than null.
        /// </summary>
        public static string AuthenticationCancelled { get { return GetString("AuthenticationCancelled", string.Empty)!; } }
        public static string SecondAuthenticationFactorRequired { get { return GetString("SecondAuthenticationFactorRequired", string.Empty)!; } }
        public static string SecondAuthenticationFactorRegistrationRequired { get { return GetString("SecondAuthenticationFactorRegistrationRequired", string.Empty)!; } }
    }
}
