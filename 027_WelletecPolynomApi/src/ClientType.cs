namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Kind of client a session serves. Stored as a byte; the numbers match the web API's client
    /// types, and a larger number grants more.
    /// </summary>
    public enum ClientType : byte
    {
        None = 0x00,
        Client = 0x08,
        DataExchange = 0x10,
        RevisionImportUI = 0x18,
        Designer = 0x20,
        WebAdministrator = 0x40,
        CentralServerNoReplication = 0x80
    }
}
