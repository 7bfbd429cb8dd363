/*
 * A collection of relational elements reachable both by position and by name, with name-based
 * TryGetValue, Contains, IndexOf and Remove alongside the ICollection members.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IRelationalElementCollection<TElement> : ICollection<TElement>
		where TElement : IRelationalElement
	{
		TElement this[int index] { get; }
		TElement this[string name] { get; }

		bool TryGetValue(string name, out TElement element);
		List<TElement> ToList();

		bool Contains(string name);
		int IndexOf(string name);
		bool Remove(string name);
	}
}
