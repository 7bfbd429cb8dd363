namespace Welletec
{
    /// <summary>
    /// A licence call failed; <see cref="GrdlicStatus"/> holds the status code of the licence system.
    /// </summary>
    public class LicenseException : Exception
    {
        public LicenseException(int status, int featureNumber)
            : base(FormatMessage(status, featureNumber))
        {
            GrdlicStatus = status;
            FeatureNumber = featureNumber;
        }

        public LicenseException(int status, Exception innerException)
            : base(GrdlicStatusMessage(unchecked((uint)status)), innerException)
        {
            GrdlicStatus = status;
        }

        /// <summary>
        /// Status code of the failed call (see <see cref="GrdlicStatusMessage"/>).
        /// </summary>
        public int GrdlicStatus { get; }

        public int FeatureNumber { get; }

        /// <summary>
        /// Text of a status code; codes without a text give "Status N".
        /// </summary>
        public static string GrdlicStatusMessage(uint status)
        {
            var text = LicenseStatusDescription.Get(unchecked((int)status));
            return string.IsNullOrEmpty(text) ? $"Status {unchecked((int)status)}" : text;
        }

        private static string FormatMessage(int status, int featureNumber)
        {
            return $"{GrdlicStatusMessage(unchecked((uint)status))} (status {status}, feature {featureNumber})";
        }
    }
}
