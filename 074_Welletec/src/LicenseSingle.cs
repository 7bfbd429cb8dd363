using System.Diagnostics;
using System.Text.Json;
using Welletec.Guardant;

namespace Welletec
{
    /// <summary>
    /// One licence for one feature, in the licence system that license.ini names for the section.
    /// Failed calls throw <see cref="LicenseException"/> with the system's status code.
    /// </summary>
    public class LicenseSingle : ILicenseSingle
    {
        private readonly uint _FeatureNumber;
        private readonly ILicenseSystem _System;
        private readonly Stopwatch _RunTime = new Stopwatch();

        public LicenseSingle(string sectionName, uint featureNumber)
        {
            _FeatureNumber = featureNumber;
            var configuration = new ConfigurationFactory().LoadConfiguration(sectionName);
            int feature = unchecked((int)featureNumber);
            if (configuration.System == LicenseSystemType.Hasp)
                _System = new Hasp.LicenseSystem(feature);
            else if (string.IsNullOrEmpty(configuration.Host))
                _System = new Guardant.LicenseSystem(feature);
            else
                _System = new Guardant.LicenseSystem(feature, configuration.Host, configuration.ReserveHosts);
        }

        public void Login()
        {
            int status = _System.Login();
            if (status != (int)LicenseSystemErrors.StatusOk)
                throw new LicenseException(status, unchecked((int)_FeatureNumber));

            _RunTime.Restart();
        }

        public void Logout()
        {
            _RunTime.Reset();
            int status = _System.Logout();
            if (status != (int)LicenseSystemErrors.StatusOk)
                throw new LicenseException(status, unchecked((int)_FeatureNumber));
        }

        public uint GetStatus()
        {
            return unchecked((uint)_System.GetStatus());
        }

        /// <summary>
        /// The licence report; on failure it holds only the error text.
        /// </summary>
        public GuardantInfo GetInfo()
        {
            _System.GetInfo(out var info);
            return info;
        }

        public string GetInfoJson()
        {
            return JsonSerializer.Serialize(GetCheckedInfo());
        }

        public uint GetMaxConcurrentResource()
        {
            return (uint)Math.Max(0, FindFeature(GetCheckedInfo())?.MaxConcurrentResource ?? 0);
        }

        public uint GetFreeResource()
        {
            var feature = FindFeature(GetCheckedInfo());
            return feature == null ? 0 : (uint)Math.Max(0, feature.MaxConcurrentResource - feature.SessionsCount);
        }

        /// <summary>
        /// Time since the last successful login (zero when not logged in).
        /// </summary>
        public TimeSpan GetRunTime()
        {
            return _RunTime.Elapsed;
        }

        private GuardantInfo GetCheckedInfo()
        {
            int status = _System.GetInfo(out var info);
            if (status != (int)LicenseSystemErrors.StatusOk)
                throw new LicenseException(status, unchecked((int)_FeatureNumber));

            return info;
        }

        private Feature FindFeature(GuardantInfo info)
        {
            return info?.LicenseInfo?.Products?
                .SelectMany(product => product.Features ?? new List<Feature>())
                .FirstOrDefault(feature => feature.Number == _FeatureNumber);
        }
    }
}
