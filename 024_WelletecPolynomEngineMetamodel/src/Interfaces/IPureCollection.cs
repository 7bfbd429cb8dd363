/*
 * Base ordered collection that is undo/redo aware, enumerable and raises collection change
 * notifications. It offers a count, index access, lookups and Move between positions.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;
using System.Collections.Specialized;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IPureCollection<T> : IUndoRedoElement, IEnumerable<T>, INotifyCollectionChanged
{
   int Count { get; }

   T this[int index] { get; }

   bool Contains(T obj);

   int IndexOf(T obj);

   void Move(int srcIndex, int dstIndex);
}
