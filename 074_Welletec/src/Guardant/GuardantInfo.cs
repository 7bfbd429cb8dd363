/*
 * Aggregates storage, dongle, flag, license and Lm details into one object; ErrorMessage starts
 * empty, while every other reference property stays null until set.
 */
using grdlic;

namespace Welletec.Guardant
{
    public class GuardantInfo
    {
        public long IsBroken { get; set; }

        public string ErrorMessage { get; set; } = string.Empty;

        public StorageInfo StorageInfo { get; set; }

        public DongleInfo DongleInfo { get; set; }

        public FlagsAsFields FlagsAsFields { get; set; }

        public long SessionsCount { get; set; }

        public LicenseInfo LicenseInfo { get; set; }

        public long ProductsCount { get; set; }

        public Lm Lm { get; set; }
    }
}
