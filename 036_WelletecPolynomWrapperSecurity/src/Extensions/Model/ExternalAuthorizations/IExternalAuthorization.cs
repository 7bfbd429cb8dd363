/*
 * Contract for a stored, removable external authorization source with a URL, usage and sync-state
 * flags, a last-traversal timestamp and a linked broker configuration.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;

public interface IExternalAuthorization : IStoreable, IAbleToDie
{
    IExternalAuthorizationData Data { get; }

    /// <summary>
    /// Позволяет установить в сервис последний время обхода базы данных.
    /// </summary>
    DateTime LastTimestamp { get; set; }

    bool SyncProcessState { get; set; }

    bool Usage { get; set; }

    string Url { get; set; }

    IBrokerConfiguration BrokerConfiguration { get; }

    /// <summary>
    /// BrokerConfiguration has no setter, so a broker is linked only through this method.
    /// </summary>
    void SetBrokerConfiguration(IBrokerConfiguration brokerConfiguration);
}
