/*
 * Outcome of a transaction record group as a byte; Undefined is zero.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum TransactionRecordsGroupResult : byte
    {
        Undefined = 0x00,
        Commited,
        RolledBack
    }
}
