/*
 * Enumerates a read-only collection by handing the proxy client and the first data batch to the
 * base DirectEnumerator, and keeps the source collection alongside.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Interfaces;

namespace Welletec.Polynom.Api.Enumerators;

/// <summary>
/// Enumerator for collections
/// </summary>
internal class CollectionEnumerator<T> : DirectEnumerator<T> where T : class, IApiObject
{
    private readonly IApiReadOnlyCollection<T> _collection;

    /// <summary>
    /// The base constructor registers this enumerator with the proxy client and queues the batch's
    /// objects.
    /// </summary>
    public CollectionEnumerator(IApiReadOnlyCollection<T> collection, IProxyClient proxyClient, ApiDataCollection<T> apiDataCollection)
        : base(proxyClient, apiDataCollection)
    {
        _collection = collection;
    }
}
