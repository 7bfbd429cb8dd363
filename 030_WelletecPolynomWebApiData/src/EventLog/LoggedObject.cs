/*
 * A named object referenced from event records, carrying an icon code and an icon color.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class LoggedObject : NamedObject, IHaveIcon
{
    public int IconCode { get; set; }

    public int IconColor { get; set; }
}
