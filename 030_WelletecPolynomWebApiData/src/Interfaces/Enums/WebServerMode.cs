namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Standard is 0, the mode of an unset setting.
    /// </summary>
    public enum WebServerMode
    {
        Standard = 0,
        Library,
    }
}
