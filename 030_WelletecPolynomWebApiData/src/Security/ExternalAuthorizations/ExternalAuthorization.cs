/*
 * External authorization setup: a usage flag, the last timestamp, a synchronization state flag, a
 * URL and the broker configuration used to reach it.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using System;

namespace Welletec.Polynom.Web.Api.Data.Security.ExternalAuthorizations;

public class ExternalAuthorization : IdentifiableObject
{
  public bool Usage { get; set; }
  public DateTime LastTimestamp { get; set; }
  public bool SyncProcessState { get; set; }
  public BrokerConfiguration BrokerConfiguration { get; set; }
  public string Url { get; set; }
}
