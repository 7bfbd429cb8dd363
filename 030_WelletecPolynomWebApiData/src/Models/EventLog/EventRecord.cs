/*
 * One event-log entry, built on a named object, with an icon, a message, a type, a timestamp,
 * optional logged and referenced objects, the acting user and a transaction result.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog;

public class EventRecord : NamedObject, IEventRecord
{
    /// <summary>
    /// Each read creates a new, empty record.
    /// </summary>
    public new static IEventRecord DefaultObject => new EventRecord();

    #region IHaveIcon
    
    public int IconCode { get; set; }
    
    /// <summary>
    /// Nullable, so a missing colour is distinct from colour 0.
    /// </summary>
    public int? IconColor { get; set; }

    #endregion

    #region IEventRecord

    public string? Message { get; set; }
    
    public EventRecordTypes Type { get; set; }
    
    public DateTime DateTime { get; set; }
    
    /// <summary>
    /// Optional; a record can exist without pointing at a logged object.
    /// </summary>
    public ILoggedObject? LoggedObject { get; set; }
    
    public ILoggedObject? Reference { get; set; }
    
    public IUser? User { get; set; }
    
    /// <summary>
    /// Uses the transaction result type, the same type as TransactionRecordsGroup.Result.
    /// </summary>
    public TransactionRecordsGroupResult Result { get; set; }

    /// <summary>
    /// The attribute marks this flag obsolete and names AccessRight as its replacement.
    /// </summary>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    #endregion
}
