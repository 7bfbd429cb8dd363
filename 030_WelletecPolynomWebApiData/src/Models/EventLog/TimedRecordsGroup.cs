/*
 * Base for record groups that cover a period, holding opening and closing times on top of an
 * identifiable object.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog;

public class TimedRecordsGroup : IdentifiableObject, ITimedRecordsGroup
{
    /// <summary>
    /// Each read gives a new group whose two DateTime values both equal DateTime.MinValue.
    /// </summary>
    public new static ITimedRecordsGroup DefaultObject => new TimedRecordsGroup();

    #region ITimedRecordsGroup

    public DateTime OpeningDateTime { get; set; }

    /// <summary>
    /// Nothing here checks that this value is at or after OpeningDateTime.
    /// </summary>
    public DateTime ClosingDateTime { get; set; }

    /// <summary>
    /// Obsolete; the attribute names AccessRight as the replacement.
    /// </summary>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    #endregion
}
