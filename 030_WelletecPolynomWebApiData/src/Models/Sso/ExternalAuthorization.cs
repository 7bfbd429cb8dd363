/*
 * Holds the state of an external authorization setting: whether it is in use, the last timestamp,
 * a sync-process flag and a URL.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Sso;

public class ExternalAuthorization : AccessControlObject, IExternalAuthorization
{
    public bool Usage { get; set; }
    public DateTime LastTimestamp { get; set; }
    public bool SyncProcessState { get; set; }
    /// <summary>
    /// Unlike most string members in these models, Url has no initializer, so it stays null until
    /// assigned.
    /// </summary>
    public string Url { get; set; }
}
