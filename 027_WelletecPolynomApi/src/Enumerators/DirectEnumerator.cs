using System.Collections.Generic;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Enumerators;

/// <summary>
/// Enumerator to iterate over a set of business objects.
/// </summary>
/// <typeparam name="T">Object type.</typeparam>
internal class DirectEnumerator<T> : ApiEntity, IEnumerator<T>
{
    private Queue<T>? _buffer;
    private bool _disposed;
    private bool _isAll;

    internal DirectEnumerator(IProxyClient proxyClient, ApiDataCollection<T> apiDataCollection) : base(apiDataCollection.EnumeratorId)
    {
        DirectSetProxyClient(proxyClient);
        ProxyClient.RegisterDirectEnumerator(this);
        // The first batch comes with the constructor data, so the first MoveNext calls the server
        // only if that batch is empty.
        _buffer = new Queue<T>(apiDataCollection.TypedObjects);
        _isAll = apiDataCollection.IsAll;
    }

    /// <summary>
    /// Returns the current item in the enumeration.
    /// </summary>
    public T Current { get; private set; }

    /// <summary>
    /// Returns the current item in the enumeration.
    /// </summary>
    object? System.Collections.IEnumerator.Current => Current;

    /// <summary>
    /// Releases all resources.
    /// </summary>
    public void Dispose()
    {
        // Repeated Dispose calls do nothing, so the enumerator is unregistered only once.
        if (_disposed)
        {
            return;
        }
        _disposed = true;
        _buffer = null;
        _isAll = false;
        Current = default!;
        InnerProxyClient?.UnregisterDirectEnumerator(this);
    }

    /// <summary>
    /// Moves the pointer to the next item.
    /// </summary>
    /// <returns></returns>
    public bool MoveNext()
    {
        if (_buffer == null || _buffer.Count == 0)
        {
            // The server reported no more objects, so the drained buffer is dropped and
            // enumeration ends.
            if ((_buffer != null) && _isAll)
            {
                _buffer = null;
            }
            else if (!_isAll)
            {
                var objects = ProxyClient.MoveNextDirectEnumerator<T>(this);
                _isAll = objects.IsAll;
                _buffer = new Queue<T>(objects.TypedObjects);
            }
        }
        if ((_buffer == null) || (_buffer.Count == 0))
        {
            Current = default!;
            return false;
        }
        Current = _buffer.Dequeue();
        // An invalid object makes MoveNext return false even if more objects remain, so foreach
        // stops there. Items that are not IApiObject count as valid.
        return (Current as IApiObject)?.IsValid() ?? true;
    }

    /// <summary>
    /// Resets the enumerator.
    /// </summary>
    public void Reset()
    {
        // Clearing the buffer and _isAll makes the next MoveNext fetch from the server again.
        ProxyClient.ResetDirectEnumerator(this);
        Current = default!;
        _buffer = null;
        _isAll = false;
    }

    internal override bool AlreadySubscribed()
    {
        return false;
    }
}
