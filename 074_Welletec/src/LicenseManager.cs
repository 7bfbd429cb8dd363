/*
 * Gives callers feature-level login, logout, status and info calls, backed by one ILicenseSystem
 * per feature number cached in a concurrent dictionary. The configuration is loaded once at
 * construction with an empty section, which selects the complex/common fallback, and is reloaded
 * by SetSection. A feature's license system is built from whatever configuration is current when
 * that feature is first used, and is reused afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

using Welletec.Guardant;

namespace Welletec
{
    public class LicenseManager
    {
        private readonly ConcurrentDictionary<int, ILicenseSystem> _LicenseSystems;
        private Configuration _Configuration;
        private string _Section { get; set; } = string.Empty;

        private ConfigurationFactory _ConfigurationFactory;

        public LicenseManager()
        {
            _LicenseSystems = new ConcurrentDictionary<int, ILicenseSystem>();
            _ConfigurationFactory = new ConfigurationFactory();
            _Configuration = _ConfigurationFactory.LoadConfiguration(_Section);
        }

        /// <summary>
        /// Try login to License Server
        /// throw Exception when login not successful
        /// </summary>
        public void Login(int featureNumber)
        {
            // GetOrAdd takes an already built value, so GetLicenseSystem runs on every call, but a
            // cached entry is returned when present.
            var system = _LicenseSystems.GetOrAdd(featureNumber, GetLicenseSystem(featureNumber));
            int result = system.Login();

            // Any code other than StatusOk becomes a LicenseException carrying the code and the
            // feature number.
            if (result != (int)LicenseSystemErrors.StatusOk)
                throw new LicenseException(result, featureNumber);
        }

        /// <summary>
        /// Try logout from License Server
        /// throw Exception when logout not successful
        /// </summary>
        public void Logout(int featureNumber)
        {
            var system = _LicenseSystems.GetOrAdd(featureNumber, GetLicenseSystem(featureNumber));
            int result = system.Logout();

            if (result != (int)LicenseSystemErrors.StatusOk)
                throw new LicenseException(result, featureNumber);
        }

        /// <summary>
        /// Get exact license status string
        /// </summary>
        public string GetStatusDescription(int status)
        {
            return LicenseStatusDescription.Get(status);
        }

        /// <summary>
        /// Get exact feature return code
        /// </summary>
        public int GetStatus(int featureNumber)
        {
            var system = _LicenseSystems.GetOrAdd(featureNumber, GetLicenseSystem(featureNumber));
            return system.GetStatus();
        }

        /// <summary>
        /// Change current configuration to section
        /// </summary>
        /// <param name="sectionName">Exact section name</param>
        public void SetSection(string sectionName)
        {
            // Only features not yet cached pick up the reloaded host settings; systems already
            // created keep the settings they were built with.
            _Section = sectionName;
            _Configuration = _ConfigurationFactory.LoadConfiguration(_Section);
        }

        /// <summary>
        /// Get feature info
        /// </summary>
        public GuardantInfo GetInfo(int featureNumber)
        {
            GuardantInfo info;

            var system = _LicenseSystems.GetOrAdd(featureNumber, GetLicenseSystem(featureNumber));
            system.GetInfo(out info);

            return info;
        }

        private ILicenseSystem GetLicenseSystem(int featureNumber)
        {
            // A null or empty host, including when the file lacks the key, uses the
            // single-argument constructor; otherwise the reserve hosts, possibly null, are passed
            // along.
            if (string.IsNullOrEmpty(_Configuration.Host))
                return new LicenseSystem(featureNumber);
            else
                return new LicenseSystem(featureNumber, _Configuration.Host, _Configuration.ReserveHosts);
        }

    }
}
