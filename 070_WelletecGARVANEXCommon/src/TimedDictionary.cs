/*
 * Keeps a set of keys that each expire a fixed lifetime after being added. A timer periodically
 * removes expired keys, and until a key is removed TryAdd refuses it again.
 */
using System.Collections.Concurrent;

namespace Welletec.GARVANEX.Common;

public class TimedDictionary<T> where T : class //reference-type (class)
{
    private readonly ConcurrentDictionary<T, DateTime> _dict = new();
    private TimeSpan _lifetime;
    private readonly long _expiryTicks;

    private readonly Timer _cleanupTimer;

    public TimedDictionary(TimeSpan lifetime)
    {
        _lifetime = lifetime;

        // Cleanup runs every half lifetime but no more than once a second: a 10-second lifetime
        // gives 5 s, and a 1-second one gives 500 ms, raised to 1000 ms. A key can therefore stay
        // up to one interval past its expiry.
        TimeSpan suggestedInterval = TimeSpan.FromTicks(lifetime.Ticks / 2);
        if (suggestedInterval < TimeSpan.FromMilliseconds(1000))
        {
            suggestedInterval = TimeSpan.FromMilliseconds(1000);
        }

        _cleanupTimer = new Timer(_ =>
        {
            RemoveExpired();
        },
            null,
            suggestedInterval,
            suggestedInterval);
    }

    public bool TryAdd(T key)
    {
        var expiry = DateTime.UtcNow.Add(_lifetime);

        return _dict.TryAdd(key, expiry);
    }

    private void RemoveExpired()
    {
        DateTime now = DateTime.UtcNow;

        var expiredKeys = new List<T>();

        foreach (var kv in _dict)
        {
            if (now >= kv.Value)
            {
                expiredKeys.Add(kv.Key);
            }
        }

        foreach (var key in expiredKeys)
        {
            _dict.TryRemove(key, out _);
        }
    }

    public void Dispose()
    {
        _cleanupTimer?.Dispose();
    }
}
