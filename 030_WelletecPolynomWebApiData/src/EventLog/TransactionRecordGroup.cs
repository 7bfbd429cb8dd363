/*
 * A named, timed group of records for one transaction, with an icon and a user. It holds two
 * results of the same type, TransactionResult and Result, which are separate properties and are
 * set independently of each other.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Security;

#endregion

namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class TransactionRecordGroup : TimedRecordGroup, INamedObject, IHaveIcon
{
    public int IconCode { get; set; }

    public int IconColor { get; set; }

    public string Name { get; set; } = null!;

    public TransactionRecordGroupResult TransactionResult { get; set; }

    public User User { get; set; } = null!;

    public TransactionRecordGroupResult Result { get; set; }
}
