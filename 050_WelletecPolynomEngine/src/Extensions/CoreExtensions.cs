/*
 * Extension helpers over the object manager, object collections and object space. Identifiers, or
 * any sequence, are cut lazily into chunks of at most SplitSize (1000) items as the caller
 * enumerates. Each identifier chunk is fully loaded and returned in the chunk's order through
 * GetOrderedObjects. Other helpers reach the owning object space and its sequence manager, typed
 * or lazily loaded views of a collection, and a single instance of a type, created as persistent
 * when none exists yet.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;

namespace Welletec.Polynom.Engine.Extensions
{
    public static class CoreExtensions
    {
        private const int SplitSize = 1000;

        public static IEnumerable<IList<T>> SplitSequenceAs<T>(this ICoreObjectManager objectManager, IEnumerable<CoreObjectIdentifier> identifiers, int splitSize = SplitSize)
            where T : class, ICoreObject
        {
            var innerList = new List<CoreObjectIdentifier>(splitSize);
            foreach (var item in identifiers)
            {
                innerList.Add(item);
                if (innerList.Count == splitSize)
                {
                    yield return objectManager.GetOrderedObjects<T>(innerList);
                    // Reusing the buffer works because GetOrderedObjects copies matches into its
                    // own new list, so clearing does not affect the chunk already yielded.
                    innerList.Clear();
                }
            }

            // Emits the final partial chunk; empty input yields nothing at all.
            if (innerList.Count > 0)
            {
                yield return objectManager.GetOrderedObjects<T>(innerList);
            }
        }

        public static IEnumerable<IList<T>> SplitSequence<T>(this IEnumerable<T> sequence, int splitSize= SplitSize)
        {
            var innerList = new List<T>(splitSize);
            foreach (var item in sequence)
            {
                innerList.Add(item);
                if (innerList.Count == splitSize)
                {
                    yield return innerList;
                    // A fresh list is needed here because the yielded list itself goes to the
                    // caller, and clearing it would empty that chunk. For example, 2500 items with
                    // splitSize 1000 give chunks of 1000, 1000 and 500.
                    innerList = new List<T>(splitSize);
                }
            }

            if (innerList.Count > 0)
            {
                yield return innerList;
            }
        }

        public static IList<T> GetOrderedObjects<T>(this ICoreObjectManager objectManager,
            IList<CoreObjectIdentifier> identifiersChunk)
            where T : class, ICoreObject
        {
            // Distinct drops repeated equal objects, but ToDictionary still throws if two
            // different objects share an Identifier.
            var dictionary = objectManager.GetObjects(identifiersChunk, DataObjectLoadType.Full)
                .OfType<T>()
                .Distinct()
                .ToDictionary(t => t.Identifier, t => t);
            var result = new List<T>(dictionary.Count);
            // Walking the chunk restores its order; identifiers that did not load as T are
            // skipped, so the result can be shorter, and a repeated identifier adds its object
            // again.
            foreach (var identifier in identifiersChunk)
            {
                T item;
                if (dictionary.TryGetValue(identifier, out item))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        public static IObjectSpace ObjectSpace(this ICoreObjectManager coreObjectManager)
        {
            return coreObjectManager.Owner;
        }

        public static IEnumerable<T> GetLazyObjects<T>(this ICoreObjectCollection collection) where T : class, ICoreObject
        {
            return collection.GetObjects(DataObjectLoadType.Lazy).Cast<T>();
        }

        public static Sequences.Interfaces.ISequencesManager SequencesManager(this IObjectSpace objectSpace)
        {
            // The cast to the concrete ObjectSpace throws InvalidCastException for any other
            // IObjectSpace implementation.
            return ((ObjectSpace) objectSpace).SequenceManager;
        }

        public static IEnumerable<T> AllInstances<T>(this ICoreObjectManager objectManager) where T : class, ICoreObject
        {
            // The as cast yields null if the collection does not implement IEnumerable<T>.
            return objectManager.GetObjectCollection(typeof(T)) as IEnumerable<T>;
        }

        public static T Instance<T>(this ICoreObjectManager objectManager) where T : class, ICoreObject
        {
            var collection = objectManager.GetObjectCollection(typeof (T));
            // With no raw entries a persistent object is created; otherwise the first loaded
            // object is returned.
            if (collection.RawCount == 0)
            {
                return objectManager.Create<T>(CoreObjectStorageType.Persistent);
            }

            return (T)collection.GetObjects().First();
        }
    }
}
