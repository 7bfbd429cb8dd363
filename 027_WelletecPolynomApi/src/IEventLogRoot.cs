
/*
 * Declares the root of an event log that holds session record groups. It carries switches for
 * local and global logging and for automatic clearing, plus a history storage time in days.
 */
namespace Welletec.Polynom.Api;

public interface IEventLogRoot : IRecordsGroup
{
    IApiReadOnlyCollection<ISessionRecordsGroup> SessionRecordsGroups { get; }
    bool IsLoggingEnabled { get; set; }
    bool IsLoggingEnabledGlobal { get; set; }
    bool IsAutoClearEnabled { get; set; }
    int AutoClearHistoryStorageTimeInDays { get; set; }
    /// <summary>
    /// Adds a finished session group in one call, with its module, machine, user, opening and
    /// closing times, and result all given up front.
    /// </summary>
    ISessionRecordsGroup AddSessionRecordsGroupDirectly(
        string moduleName,
        string machineName,
        IUser user,
        DateTime openingDateTime,
        DateTime closingDateTime,
        SessionRecordsGroupResult result);

    void AddRecord(string message, EventRecordType type);

    /// <summary>
    /// This overload also ties the record to an API object.
    /// </summary>
    void AddRecord(string message, EventRecordType type, IApiObject apiObject);

    void ClearLog();

    IApiReadOnlyCollection<IEventRecord> FindEventRecordsContainsMessage(string message);

    /// <summary>
    /// Message search comes in an unbounded form and in this form, which is limited to a start and
    /// a finish time.
    /// </summary>
    IApiReadOnlyCollection<IEventRecord> FindEventRecordsContainsMessage(string message, DateTime startDateTime, DateTime finishDateTime);
}
