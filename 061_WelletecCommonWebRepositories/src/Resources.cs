/*
 * Exposes this library's localized strings through a ResourceManager keyed by the Resources type
 * and created on first use. Each property looks up its own name under Culture and falls back to an
 * empty string when the resource is missing.
 */
using System;
using System.Globalization;
using System.Resources;

namespace Welletec.Common.Web.Repositories
{
    public static class Resources
    {

        /// <summary>
        /// Filled on first access to ResourceManager and reused after that.
        /// </summary>
        private static ResourceManager _ResourceManager;

        /// <summary>
        /// When null, ResourceManager.GetString uses the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        public static ResourceManager ResourceManager => _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));


        /// <summary>
        /// The default is returned only when the lookup yields null, meaning the key is absent for
        /// that culture and its fallbacks.
        /// </summary>
        private static string GetString(string resourceKey, string defaultValue = null)
        {
            return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
        }

        #region Properties

        public static string ProfileNotFound => GetString(nameof(ProfileNotFound), String.Empty);

        public static string ProfileParameterNotFoundByPath_ => GetString(nameof(ProfileParameterNotFoundByPath_), String.Empty);

        public static string ProfileNodeNotFoundByPath_ => GetString(nameof(ProfileNodeNotFoundByPath_), String.Empty);

        public static string FailedToFindAnySupportedDatabases => GetString(nameof(FailedToFindAnySupportedDatabases), String.Empty);

        public static string UnsupportedValueType => GetString(nameof(UnsupportedValueType), String.Empty);

        #endregion
    }
}
