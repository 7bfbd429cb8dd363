/*
 * Byte-sized transaction outcome. Undefined (0) is the default value.
 */
namespace Welletec.Polynom.Web.Api.Data.EventLog;

public enum TransactionRecordGroupResult : byte
{
    Undefined = 0,
    Commited = 1,
    RolledBack = 2
}
