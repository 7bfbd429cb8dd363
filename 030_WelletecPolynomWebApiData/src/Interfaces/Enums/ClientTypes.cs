/*
 * Client role codes held in one byte; each nonzero member is a single bit.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum ClientTypes : byte
    {
        None = 0x00,
        
        Client = 0x08,

        Importer = 0x10,

        Editor = 0x20,

        Administrator = 0x40
    }
}
