/*
 * An identifiable event log root that adds no members.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class EventLogRoot : IdentifiableObject
{
}
