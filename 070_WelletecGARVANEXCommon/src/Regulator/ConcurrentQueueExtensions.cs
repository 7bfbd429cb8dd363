using System;
using System.Collections.Concurrent;

namespace Welletec.GARVANEX.Common.Regulator;


public static class ConcurrentQueueExtensions
{
    /// <summary>
    /// Проверяет, содержит ли ConcurrentWaitingQueue элемент с заданным Id.
    /// </summary>
    /// <remarks>
    /// Внимания. Во время проверки НЕ блокируется.
    /// </remarks>
    public static bool ContainsId<T>(this ConcurrentWaitingQueue<T> queue, T targetId) where T : IEquatable<T>
    {
        if (queue == null) throw new ArgumentNullException(nameof(queue));

        // Enumerates without locking, so items added or removed during the scan may or may not be
        // seen. The first matching Id returns true.
        foreach (var node in queue.WaitQueue)
        {
            if (node.Id.Equals(targetId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Находит элемент в ConcurrentQueue по полю Id.
    /// </summary>
    /// <param name="queue">Потокобезопасная очередь</param>
    /// <param name="targetId">Искомый Id</param>
    /// <returns>Найденный элемент или null (если элемент не найден)</returns>
    public static WaitTicket<T> FindById<T>(this ConcurrentQueue<WaitTicket<T>> queue, T targetId) where T : IEquatable<T>
    {
        // ConcurrentQueue enumeration works on a snapshot, so concurrent changes do not break the
        // loop. With duplicate Ids, the earliest queued ticket is returned.
        foreach (var item in queue)
        {
            if (item.Id.Equals(targetId))
            {
                return (item);
            }
        }
        // Also reached for an empty queue.
        return (null);
    }
}
