/*
 * Builds a dynamic scope holding the base-scope elements that are linked to input-scope elements.
 * With Any, an element needs a link to at least one input item; with All, it needs links to every
 * input item. The items are produced lazily and handed out in groups, so the count stays unknown
 * until a full run. Contains and GetOwnerIdentifiers both run the whole computation, and
 * GetOwnerIdentifiers stores the result in the caller's cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
	public class LinkedWithPropertyOwnerScope : DynamicPropertyOwnerScope, ILinkedWithPropertyOwnerScope
	{
		private const int BufferSize = 10;

		public LinkedWithPropertyOwnerScope(IPropertiesModelRegistry registry, IPropertyOwnerScope baseScope, IPropertyOwnerScope inputScope, LinkedWithOptions options) : base(registry, baseScope, inputScope, "LinkedWithPropertyOwnerScope")
		{
			Options = options;
		}

		public LinkedWithOptions Options { get; }

		public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			// Returns -1 because the count is only known after all base items have been checked.
			return -1; // не можем о его определить без полного прогона.
		}

		public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T> (ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			// The lazy sequence is cut into lists by SplitSequence using BufferSize (10), so the
			// first lists are available before the full scan ends.
			return GetLinkedWithScopeItems(scopeTemporaryCacheInformation).SplitSequence(BufferSize);
		}

		public override IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			// Keyed by this scope's own TypeId and ObjectId, so one cache computes the identifiers
			// once and reuses them on later calls.
			return cache.GetOrCreate(CoreObjectIdentifier.Create(TypeId, ObjectId), () => GetDefaultOwnerIdentifiers<T>(this, scopeTemporaryCacheInformation));
		}

		public override IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			// Runs the full linked-with computation on each call. Results come back in hash-set
			// order, not in the order of scopeItems.
			var baseItems = new HashSet<IPropertyOwnerScopeItem>(GetScopeItems<IElement>(scopeTemporaryCacheInformation).SelectMany(t => t));
			baseItems.IntersectWith(scopeItems);
			foreach (var item in baseItems)
			{
				yield return item;
			}
		}

		public override void Traverse(int level)
		{
			_propertyValueOwnersScopeBehavior.Traverse(level);
			// The children are indented two levels below this scope's own entry.
			BaseScope.Traverse(level + 2);
			InputScope.Traverse(level + 2);
		}

		private IEnumerable<IPropertyOwnerScopeItem> GetLinkedWithScopeItems(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
			var inputItems = new HashSet<IPropertyOwnerScopeItem>(InputScope.GetScopeItems<IElement>(scopeTemporaryCacheInformation).SelectMany(t => t));
			// An empty input scope yields nothing under either option, so All gives nothing rather
			// than every element.
			if (inputItems.Count == 0)
			{
				yield break;
			}
			var scopeItems = BaseScope.GetScopeItems<IElement>(scopeTemporaryCacheInformation).SelectMany(t => t);
			foreach (var scopeItem in scopeItems)
			{
				// Skips base items that were already yielded, so duplicates in the base scope
				// appear only once.
				if (outScopeItems.Contains(scopeItem)) continue;
				// Every base item's owner must be an IElement; any other owner makes the cast
				// throw.
				var element = (IElement)scopeItem.PropertyOwner;
				// A fresh copy of the input set per element; an input item counts as linked once
				// it is removed from the copy. Removal depends on how PropertyOwnerScopeItem
				// equality matches the input items.
				var items = new HashSet<IPropertyOwnerScopeItem>(inputItems);
				foreach (var link in element.Links)
                {
                    items.ExceptWith(link.GetLinkedItemsReferences()
						.Where(t => t.IsAlive)
						.Select(t => new PropertyOwnerScopeItem(t.LinkedElement, _registry.CommonModelRegistry.ObjectIdGenerator)));

                    // With Any, the first removal is enough, so the remaining links are not
                    // scanned.
                    if (Options == LinkedWithOptions.Any && items.Count < inputItems.Count)
						break;
                }
				// With input {A, B} and an element linked only to B, items shrinks to {A}. Count 1
				// < 2 satisfies Any, but All needs 0 and rejects the element.
				if (Options == LinkedWithOptions.Any && items.Count < inputItems.Count || Options == LinkedWithOptions.All && items.Count == 0)
				{
					outScopeItems.Add(scopeItem);
					yield return scopeItem;
				}
            }
		}
	}
}
