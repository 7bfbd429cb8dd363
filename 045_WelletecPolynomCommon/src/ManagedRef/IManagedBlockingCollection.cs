using System.Collections.Generic;

namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// Класс, упрощающий преобразование блокирующих коллекций ManagedBag и ManagedConcurentQueue.
    /// Теперь можно объявлять такие типы переменных, как:
    ///     ManagedBag<int> mutableCollection = new ManagedBag<int>();  и
    ///     IReadOnlyCollection<int> staticCollection = mutableCollection; или
    ///     IEnumerable<int> staticCollection = mutableCollection;
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IManagedBlockingCollection<T> : IReadOnlyCollection<T>
    {
        /// <summary>
        /// Lets a bag and a queue be used through one interface. The order in which Dequeue returns
        /// items is up to the implementation.
        /// </summary>
        void Enqueue(T item);
        T Dequeue();
    }
}
