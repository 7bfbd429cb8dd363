/*
 * Combines and copies nested dictionaries of Right values keyed by CoreObjectIdentifier, short,
 * Guid, int or string, plus Guid-to-HashSet maps. Clone builds new containers at every nesting
 * level. Merge walks destination and source level by level with overloads chosen by type: a key
 * missing from destination gets a cloned copy of the source subtree, and a shared key recurses one
 * level down. At the innermost level a source Right replaces the destination entry for the same
 * key, and HashSets are unioned. Destination is changed in place and source is only read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Core.AccessControl.Transactions
{
	/// <summary>
	/// Each Merge overload gives destination its own new containers for anything it adds, so later
	/// changes to the merged result do not alter the source's inner dictionaries or sets.
	/// </summary>
	class MergeTools
	{
		/// <summary>
		/// The new dictionary holds the same key/value pairs as source; Right values are carried
		/// over as stored, not rebuilt. A null source throws from the constructor.
		/// </summary>
		public static Dictionary<CoreObjectIdentifier, Right> Clone(Dictionary<CoreObjectIdentifier, Right> source)
		{
			return new Dictionary<CoreObjectIdentifier, Right>(source);
		}

		public static Dictionary<int, Right> Clone(Dictionary<int, Right> source)
		{
			return new Dictionary<int, Right>(source);
		}

		public static Dictionary<Guid, Right> Clone(Dictionary<Guid, Right> source)
		{
			return new Dictionary<Guid, Right>(source);
		}

		/// <summary>
		/// Each inner Dictionary&lt;int, Right&gt; is copied through the overload above, so the
		/// result shares no inner dictionary with source.
		/// </summary>
		public static Dictionary<Guid, Dictionary<int, Right>> Clone(Dictionary<Guid, Dictionary<int, Right>> source)
		{
			var c = new Dictionary<Guid, Dictionary<int, Right>>();
			foreach (var i in source)
			{
				c.Add(i.Key, Clone(i.Value));
			}
			return c;
		}

		/// <summary>
		/// ToDictionary picks the Clone for the value type by overload, giving a new inner
		/// dictionary per key.
		/// </summary>
		public static Dictionary<short, Dictionary<int, Right>> Clone(Dictionary<short, Dictionary<int, Right>> source)
		{
			return source.ToDictionary(byClassItem => byClassItem.Key, byClassItem => Clone(byClassItem.Value));
		}

		public static Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>> Clone(Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>> source)
		{
			return source.ToDictionary(byClassItem => byClassItem.Key, byClassItem => Clone(byClassItem.Value));
		}

		/// <summary>
		/// Three levels deep: each Guid-keyed value goes through the Clone for Dictionary&lt;Guid,
		/// Dictionary&lt;int, Right&gt;&gt;, which copies each int-keyed dictionary in turn.
		/// </summary>
		public static Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>> Clone(Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>> source)
		{
			return source.ToDictionary(bySubjectItem => bySubjectItem.Key, bySubjectItem => Clone(bySubjectItem.Value));
		}

		public static Dictionary<Guid, Dictionary<short, Dictionary<int, Right>>> Clone(Dictionary<Guid, Dictionary<short, Dictionary<int, Right>>> source)
		{
			return source.ToDictionary(bySubjectItem => bySubjectItem.Key, bySubjectItem => Clone(bySubjectItem.Value));
		}

		/// <summary>
		/// Top level of the four-level merge; the Merge for short keys below handles shared keys,
		/// and it recurses down to the int-to-Right level.
		/// </summary>
		public static void Merge(Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>> destination, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					// The subtree is cloned rather than stored directly, so the destination's
					// later merges never write into the source's nested dictionaries.
					destination.Add(key, Clone(value));
				}
				else
				{
					Merge(destinationValue, value);
				}
			}
		}

		/// <summary>
		/// Example: destination {5: {g: {1: r1}}} and source {5: {g: {1: r2, 2: r3}}, 6: {...}}
		/// gives {5: {g: {1: r2, 2: r3}}, 6: copy of source's value}.
		/// </summary>
		public static void Merge(Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>> destination, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					destination.Add(key, Clone(value));
				}
				else
				{
					Merge(destinationValue, value);
				}
			}
		}

		public static void Merge(Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>> destination, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					destination.Add(key, Clone(value));
				}
				else
				{
					Merge(destinationValue, value);
				}
			}
		}

		/// <summary>
		/// A missing Guid gets a new copy of the source's int dictionary, and a shared Guid goes to
		/// the leaf merge, where the source wins on conflicts.
		/// </summary>
		public static void Merge(Dictionary<Guid, Dictionary<int, Right>> destination, Dictionary<Guid, Dictionary<int, Right>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					destinationValue = new Dictionary<int, Right>(value);
					destination.Add(key, destinationValue);
				}
				else
				{
					Merge(destinationValue, value);
				}
			}
		}

		/// <summary>
		/// Same pattern as the Guid-keyed merge, but the innermost values are Guid-to-Right
		/// dictionaries.
		/// </summary>
		public static void Merge(Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>> destination, Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					destinationValue = new Dictionary<Guid, Right>(value);
					destination.Add(key, destinationValue);
				}
				else
				{
					Merge(destinationValue, value);
				}

			}
		}

		public static void Merge(Dictionary<short, Dictionary<int, Right>> destination, Dictionary<short, Dictionary<int, Right>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					destinationValue = new Dictionary<int, Right>(value);
					destination.Add(key, destinationValue);
				}
				else
				{
					Merge(destinationValue, value);
				}
			}
		}

		/// <summary>
		/// Source wins: the indexer adds new keys and overwrites existing ones. Destination keys
		/// absent from source are kept, so rights are never removed here.
		/// </summary>
		public static void Merge(Dictionary<CoreObjectIdentifier, Right> destination, Dictionary<CoreObjectIdentifier, Right> source)
		{
			foreach (var coreObjectId in source)
			{
				destination[coreObjectId.Key] = coreObjectId.Value;
			}
		}

		/// <summary>
		/// Example: destination {1: a, 2: b} merged with source {2: c, 3: d} becomes {1: a, 2: c,
		/// 3: d}.
		/// </summary>
		public static void Merge(Dictionary<int, Right> destination, Dictionary<int, Right> source)
		{
			foreach (var sourceItem in source)
			{
				destination[sourceItem.Key] = sourceItem.Value;
			}
		}

		public static void Merge(Dictionary<Guid, Right> destination, Dictionary<Guid, Right> source)
		{
			foreach (var sourceItem in source)
			{
				destination[sourceItem.Key] = sourceItem.Value;
			}
		}

		/// <summary>
		/// Per key, the sets are unioned rather than replaced; a missing key gets a new HashSet
		/// copied from source's set.
		/// </summary>
		public static void Merge(Dictionary<Guid, HashSet<Guid>> destination, Dictionary<Guid, HashSet<Guid>> source)
		{
			foreach (var sourceItem in source)
			{
				if (!destination.TryGetValue(sourceItem.Key, out var destinationValue))
				{
					destination.Add(sourceItem.Key, new HashSet<Guid>(sourceItem.Value));
				}
				else
				{
					Merge(destinationValue, sourceItem.Value);
				}
			}
		}

		/// <summary>
		/// HashSet.Add ignores Guids that are already present, so repeated merges do not create
		/// duplicates.
		/// </summary>
		public static void Merge(HashSet<Guid> destination, HashSet<Guid> source)
		{
			foreach (var guid in source)
			{
				destination.Add(guid);
			}
		}



		/// <summary>
		/// String-keyed counterpart of the short/int clone; each level is rebuilt through the
		/// overloads that follow.
		/// </summary>
		public static Dictionary<short, Dictionary<int, Dictionary<string, Right>>> Clone(Dictionary<short, Dictionary<int, Dictionary<string, Right>>> source)
		{
			return source.ToDictionary(byClassItem => byClassItem.Key, byClassItem => Clone(byClassItem.Value));
		}

		public static Dictionary<int, Dictionary<string, Right>> Clone(Dictionary<int, Dictionary<string, Right>> source)
		{
			var c = new Dictionary<int, Dictionary<string, Right>>();
			foreach (var i in source)
			{
				c.Add(i.Key, Clone(i.Value));
			}
			return c;
		}

		public static Dictionary<string, Right> Clone(Dictionary<string, Right> source)
		{
			return new Dictionary<string, Right>(source);
		}


		/// <summary>
		/// Merges the string-keyed four-level shape; it descends through the short-keyed and
		/// int-keyed merges below.
		/// </summary>
		public static void Merge(Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, Right>>>> destination, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, Right>>>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					destination.Add(key, Clone(value));
				}
				else
				{
					Merge(destinationValue, value);
				}
			}
		}

		public static void Merge(Dictionary<short, Dictionary<int, Dictionary<string, Right>>> destination, Dictionary<short, Dictionary<int, Dictionary<string, Right>>> source)
		{
			foreach (var sourceItem in source)
			{
				var key = sourceItem.Key;
				var value = sourceItem.Value;
				if (!destination.TryGetValue(key, out var destinationValue))
				{
					destination.Add(key, Clone(value));
				}
				else
				{
					Merge(destinationValue, value);
				}
			}
		}

		/// <summary>
		/// Done inline because there is no Merge overload for Dictionary&lt;string, Right&gt;. A
		/// source right overwrites the destination entry with the same string key, and other
		/// destination keys stay.
		/// </summary>
		public static void Merge(Dictionary<CoreObjectIdentifier, Dictionary<string, Right>> destination, Dictionary<CoreObjectIdentifier, Dictionary<string, Right>> source)
		{
			foreach (var sourceItem in source)
			{
				var sourceValue = sourceItem.Value;
				if (destination.TryGetValue(sourceItem.Key, out var destinationValue))
				{
					foreach (var sourcePropertyKeyRight in sourceValue)
					{
						destinationValue[sourcePropertyKeyRight.Key] = sourcePropertyKeyRight.Value;
					}
				}
				else
				{
					destination.Add(sourceItem.Key, Clone(sourceValue));
				}
			}
		}

		/// <summary>
		/// Same inline leaf step as the CoreObjectIdentifier version. Example: destination {7:
		/// {"x": a}} and source {7: {"x": b, "y": c}, 8: {...}} gives {7: {"x": b, "y": c}, 8:
		/// clone}.
		/// </summary>
		public static void Merge(Dictionary<int, Dictionary<string, Right>> destination, Dictionary<int, Dictionary<string, Right>> source)
		{
			foreach (var sourceItem in source)
			{
				var sourceValue = sourceItem.Value;
				if (destination.TryGetValue(sourceItem.Key, out var destinationValue))
				{
					foreach (var sourcePropertyKeyRight in sourceValue)
					{
						destinationValue[sourcePropertyKeyRight.Key] = sourcePropertyKeyRight.Value;
					}
				}
				else
				{
					destination.Add(sourceItem.Key, Clone(sourceValue));
				}
			}
		}
	}
}
