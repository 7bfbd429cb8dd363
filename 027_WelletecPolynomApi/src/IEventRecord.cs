/*
 * Declares one read-only log entry with its message, type, time and result. The logged object,
 * reference and user are nullable, but the logged object's identifier is not.
 */
namespace Welletec.Polynom.Api;

public interface IEventRecord : IApiObject
{
    string Message { get; }
    EventRecordType Type { get; }
    DateTime DateTime { get; }
    IApiObject? LoggedObject { get; }
    ApiObjectIdentifier LoggedObjectId { get; }
    IReference? Reference { get; }
    IUser? User { get; }
    TransactionRecordsGroupResult Result { get; }
}
