using System.Globalization;
using System.Resources;

namespace Welletec.Pdf;

/// <summary>
/// Strings of Resources.resx (embedded as Welletec.Pdf.Resources.resources).
/// </summary>
internal static class Resources
{
    private static ResourceManager _ResourceManager;

    internal static ResourceManager ResourceManager => _ResourceManager ??= new ResourceManager("Welletec.Pdf.Resources", typeof(Resources).Assembly);

    internal static CultureInfo Culture { get; set; }

    internal static string CrossReferenceSubsectionHeaderIsMalformed => ResourceManager.GetString(nameof(CrossReferenceSubsectionHeaderIsMalformed), Culture);

    internal static string CrossReferenceTableIsMalformed => ResourceManager.GetString(nameof(CrossReferenceTableIsMalformed), Culture);

    internal static string CrossReferenceTableNotFound => ResourceManager.GetString(nameof(CrossReferenceTableNotFound), Culture);

    internal static string CrossReferencesAreNotSupported => ResourceManager.GetString(nameof(CrossReferencesAreNotSupported), Culture);
}
