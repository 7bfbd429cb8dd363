using System;
using System.Collections;
using Welletec.Polynom.Common.ManagedRef;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Common.Internator
{
    /// <summary>
    /// One internator per closed type T; the dictionary is static per T, so it only ever holds one
    /// entry.
    /// </summary>
    public static class WeakReferenceInternator<T> where T : class
    {
        public static TypedWeakReferenceInternator<T> Instance
        {
            get
            {
                Type type = typeof(T);
                // The lock makes concurrent first calls share one instance instead of each
                // creating its own.
                lock (Internators)
                {
                    if (Internators.TryGetValue(type, out var internator))
                    {
                        return internator;
                    }
                    return Internators[type] = new TypedWeakReferenceInternator<T>();
                }
            }
        }

        private static readonly Dictionary<Type, TypedWeakReferenceInternator<T>> Internators = new();
    }

    /// <summary>
    /// Groups weak references by hash code; entries under one hash are told apart by reference
    /// identity, not Equals.
    /// </summary>
    public class TypedWeakReferenceInternator<T> : IEnumerable<T> where T : class
    {
        /// <summary>
        /// Пытаемся добавить
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>Слабая ссылка на уже добавленный объект либо на только что добавленный; null, если объект равен null</returns>
        public WeakReference<T> TryAdd(T obj)
        {
            // Null input returns null and is never stored.
            if (obj == null) return null;
            int hash = obj.GetHashCode();
            lock (_weakReferences)
            {
                if (!_weakReferences.TryGetValue(hash, out var weakReferenceSet))
                {
                    var ret = new WeakReference<T>(obj);
                    _weakReferences.Add(hash, new Pluribus<WeakReference<T>>(ret));
                    return ret;
                }
                var deadSet = new List<WeakReference<T>>();
                foreach (var weakRef in weakReferenceSet)
                {
                    if (weakRef.TryGetTarget(out var target))
                    {
                        // Only the very same instance matches; an equal but different object gets
                        // its own entry.
                        if (!ReferenceEquals(target, obj)) continue;
                        return weakRef;
                    }
                    // если мы дошли досюда - то значит в weakRef висит null, устраним его
                    deadSet.Add(weakRef);
                }
                // Dead references are pruned only when this hash bucket is touched, so buckets for
                // collected objects can linger until then.
                foreach (var dead in deadSet)
                {
                    weakReferenceSet = new Pluribus<WeakReference<T>>(weakReferenceSet, dead, PluribusOperation.Remove, null);
                }
                // если мы дошли досюда - то в weakReferenceSet нет совпавших по штучкам объектов, но есть, возможно, с совпавшим хеш-кодом, и
                // значит только что добавленный не был нами найден
                var ret2 = new WeakReference<T>(obj);
                weakReferenceSet = new Pluribus<WeakReference<T>>(weakReferenceSet, ret2, PluribusOperation.Add, null);
                // Pluribus is rebuilt rather than changed in place, so the new value must be
                // written back to the dictionary.
                _weakReferences[hash] = weakReferenceSet;    //Присваиваем на всякий случай, в старых версиях .NET структуры были «переменяемыми», по-моему так
                return ret2;
            }
        }

        /// <summary>
        /// Пытаемся удалить
        /// </summary>
        public bool Remove(T obj)
        {
            if (obj == null) return false;
            int hash = obj.GetHashCode();
            lock (_weakReferences)
            {
                if (!_weakReferences.TryGetValue(hash, out var weakReferenceSet))
                {
                    return false;
                }
                var deadSet = new List<WeakReference<T>>();
                bool ret = false;
                foreach (var weakRef in weakReferenceSet)
                {
                    if (weakRef.TryGetTarget(out var target))
                    {
                        if (!ReferenceEquals(target, obj)) continue;
                        ret = true;
                        // Stops at the first match, so dead references after it are not collected
                        // on this call.
                        weakReferenceSet = new Pluribus<WeakReference<T>>(weakReferenceSet, weakRef, PluribusOperation.Remove, null);
                        break;
                    }
                    // если мы дошли досюда - то значит в weakRef висит null, устраним его
                    deadSet.Add(weakRef);
                }
                foreach (var dead in deadSet)
                {
                    weakReferenceSet = new Pluribus<WeakReference<T>>(weakReferenceSet, dead, PluribusOperation.Remove, null);
                }
                // An empty bucket is removed so the dictionary does not keep keys with no
                // references.
                if (weakReferenceSet.Count == 0)
                {
                    _weakReferences.Remove(hash);
                }
                else
                {
                    _weakReferences[hash] = weakReferenceSet;   //Присваиваем на всякий случай, в старых версиях .NET структуры были «переменяемыми», по-моему так
                }
                return ret;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Takes a snapshot under the lock so callers can enumerate without holding it; objects
            // seen stay alive while in the list.
            List<T> ret = new List<T>();
            lock (_weakReferences)
            {
                // В список попадают только ещё живые объекты
                foreach (var weakRef in _weakReferences.Values.SelectMany((pluribus) => pluribus))
                {
                    if (weakRef.TryGetTarget(out var obj))
                    {
                        ret.Add(obj);
                    }
                }
            }

            return ret.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private readonly Dictionary<int, Pluribus<WeakReference<T>>> _weakReferences = new();
    }
}
