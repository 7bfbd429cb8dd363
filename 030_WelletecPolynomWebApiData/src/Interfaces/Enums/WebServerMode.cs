namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Standard is 0, the mode of an unset setting.
    /// </summary>
    public enum WebServerMode
    {
        Standard = 0,
        Library,

        // Names the root controller uses: the library server keeps its storage in memory.
        InMemory = Library,
        File = Standard,
    }
}
