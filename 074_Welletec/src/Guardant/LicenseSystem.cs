using System.Text.Json;
using grdlic;

namespace Welletec.Guardant
{
    /// <summary>
    /// Guardant licence of one feature, through the grdlic API. Guardant codes are returned as
    /// 1000 + code, the wrapper's own codes (library or function not found) as they are.
    /// </summary>
    internal class LicenseSystem : ILicenseSystem
    {
        /// <summary>
        /// Vendor codes are issued by the licence vendor and are not part of this source.
        /// </summary>
        private static readonly VendorCodes _VendorCodes = new VendorCodes(0, 0, 0);

        private static readonly JsonSerializerOptions _JsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        private readonly GrdlicApi.Feature _Feature;
        private readonly string _Visibility;
        private bool _LoggedIn;
        private int _LastStatus = (int)LicenseSystemErrors.Unchecked;

        public LicenseSystem(int featureNumber)
            : this(featureNumber, null, null)
        {
        }

        /// <summary>
        /// With a host the licence is looked for on that licence server, then on the reserve hosts
        /// (separated by ',' or ';').
        /// </summary>
        public LicenseSystem(int featureNumber, string host, string reserveHosts)
        {
            _Feature = new GrdlicApi.Feature(unchecked((uint)featureNumber));
            if (!string.IsNullOrEmpty(host))
            {
                var hosts = new List<string> { host };
                if (!string.IsNullOrEmpty(reserveHosts))
                    hosts.AddRange(reserveHosts.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                _Visibility = JsonSerializer.Serialize(new { remoteMode = (int)RemoteMode.REMOTE, hosts });
            }
        }

        public int Login()
        {
            _LastStatus = ToLicenseStatus(_Feature.Login(_VendorCodes, _Visibility));
            _LoggedIn = _LastStatus == (int)LicenseSystemErrors.StatusOk;
            return _LastStatus;
        }

        public int Logout()
        {
            if (!_LoggedIn)
                return (int)LicenseSystemErrors.StatusOk;

            _LoggedIn = false;
            _LastStatus = (int)LicenseSystemErrors.Unchecked;
            return ToLicenseStatus(_Feature.Logout());
        }

        /// <summary>
        /// Checks the licence while logged in; otherwise returns the status of the last login
        /// (Unchecked before any).
        /// </summary>
        public int GetStatus()
        {
            if (!_LoggedIn)
                return _LastStatus;

            return ToLicenseStatus(_Feature.Check(null));
        }

        public int GetInfo(out GuardantInfo info)
        {
            int status = _LastStatus;
            info = null;
            if (_LoggedIn)
            {
                status = ToLicenseStatus(_Feature.GetInfo(out var json));
                if (status == (int)LicenseSystemErrors.StatusOk)
                {
                    try
                    {
                        info = JsonSerializer.Deserialize<GuardantInfo>(json, _JsonOptions);
                    }
                    catch (JsonException)
                    {
                        status = (int)Status.MANAGE_ERROR;
                    }
                }
            }

            info ??= new GuardantInfo { ErrorMessage = LicenseException.GrdlicStatusMessage(unchecked((uint)status)) };
            return status;
        }

        private static int ToLicenseStatus(Status status)
        {
            if (status == Status.OK)
                return (int)LicenseSystemErrors.StatusOk;

            return status >= Status.FUNCTION_NOT_FOUND ? (int)status : 1000 + (int)status;
        }
    }
}
