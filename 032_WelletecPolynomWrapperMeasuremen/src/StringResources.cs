namespace Welletec.Polynom.Wrapper.Measurements
{
    /// <summary>
    /// Texts of the measurements wrapper, read from StringResources.resx.
    /// </summary>
    internal static class StringResources
    {
        private static System.Resources.ResourceManager _resourceManager;

        internal static System.Resources.ResourceManager ResourceManager =>
            _resourceManager ??= new System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Measurements.StringResources", typeof(StringResources).Assembly);

        internal static System.Globalization.CultureInfo Culture { get; set; }

        internal static string MeasureEntityFailedExportToXml => ResourceManager.GetString(nameof(MeasureEntityFailedExportToXml), Culture);
    }
}
