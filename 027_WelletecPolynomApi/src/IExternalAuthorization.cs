/*
 * Declares external authorization settings: a usage switch, a URL, a broker configuration, and a
 * read-only sync state with its last timestamp.
 */
namespace Welletec.Polynom.Api;

public interface IExternalAuthorization : IApiObject
{
    bool Usage { get; set; }

    DateTime LastTimestamp { get; }

    bool SyncProcessState { get; }

    IBrokerConfiguration BrokerConfiguration { get; }

    string Url { get; set; }
}
