/*
 * Plain property containers describing one licensed feature and its flag set; every member is a
 * settable auto-property and the constructors do nothing, so all values come from whoever fills
 * the objects.
 */
namespace Welletec.Guardant
{
    public class Feature
    {
        public Feature()
        { }

        public long Number { get; set; }

        public long Flags { get; set; }

        public long RemoteMode { get; set; }

        public long ConsumptionMode { get; set; }

        public long ValidFromDate { get; set; }

        public long ValidUpToDate { get; set; }

        public long RestOfLifeTime { get; set; }

        public long MaxRunCounter { get; set; }

        public long MaxConcurrentResource { get; set; }

        public long FloatingResource { get; set; }

        public long ReservedResource { get; set; }

        public long DetachedResource { get; set; }

        public long SessionsCount { get; set; }

        public long CurrentRunCounterValue { get; set; }

        /// <summary>
        /// Name is the only reference-typed value besides FlagsAsFields, and it stays null until
        /// set.
        /// </summary>
        public string Name { get; set; }

        public long LicenseType { get; set; }

        /// <summary>
        /// Left null until assigned; nothing ties these booleans to the raw Flags value, so code
        /// that fills one must also fill the other to keep them consistent.
        /// </summary>
        public FlagsAsFields FlagsAsFields { get; set; }
    }

    /// <summary>
    /// Every boolean starts false, so a flag that the filler never sets reads the same as one that
    /// is cleared.
    /// </summary>
    public class FlagsAsFields
    {
        public FlagsAsFields()
        { }

        public bool BindHardware { get; set; }

        public bool BindOs { get; set; }

        public bool IsDemoLicense { get; set; }

        public bool IsRehostAllowed { get; set; }

        public bool IsDetachable { get; set; }

        public bool IsDetachAllowed { get; set; }

        public bool IsDetached { get; set; }

        public bool IsTrial { get; set; }

        public bool IsTrialLicenseExpired { get; set; }

        public bool TimerError { get; set; }

        public bool LowBattery { get; set; }

        public bool IsVtcSupported { get; set; }

        public bool ExternalMicroSd { get; set; }

        public bool Driverless { get; set; }

        public bool Expired { get; set; }

        public bool Inaccessible { get; set; }

        public bool Remote { get; set; }

        public bool IsVtcEnabled { get; set; }

        public bool VmForbidden { get; set; }

        public bool VtcForbidden { get; set; }

        public bool RdpForbidden { get; set; }
    }
}
