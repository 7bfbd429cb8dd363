/*
 * Collection of model elements that adds lookup by Guid id and by name, each as an index, an
 * indexer and a containment test, on top of the positional members of IPureCollection.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;



namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IElementCollection<T> : IPureCollection<T> where T : IModelElement
{
   int IndexOf(Guid guid);

   T this[Guid guid] { get; }

   bool Contains(Guid guid);

   int IndexOf(string name);

   T this[string name] { get; }

   bool Contains(string name);
}
