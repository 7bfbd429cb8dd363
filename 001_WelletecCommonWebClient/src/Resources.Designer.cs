using System.Globalization;
using System.Resources;

#nullable disable

namespace Welletec.Common.Web.Client;

public static class Resources
{
    #region Properties

    public static string FailedToSignData => GetString(nameof(FailedToSignData), string.Empty);

    #endregion


    #region Fields

    private static ResourceManager _ResourceManager;

    #endregion


    #region Internal properties

    internal static CultureInfo Culture { get; set; }

    #endregion


    #region Properties

    public static ResourceManager ResourceManager => _ResourceManager ??= new ResourceManager(typeof(Resources));

    #endregion


    #region Private methods

    private static string GetString(string resourceKey, string defaultValue = null) =>
        ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;

    #endregion
}
