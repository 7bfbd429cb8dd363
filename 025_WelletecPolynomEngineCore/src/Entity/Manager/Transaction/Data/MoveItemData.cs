/*
 * Records moves of objects within ordered members as (object, old index, new index) entries and
 * keeps them in a list in the order they were pushed. Every list access is under a lock, and reads
 * return copies so callers iterate without holding it. Merge and Clone append or copy entries
 * without combining repeated moves of the same object, so one object can have several entries.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using System.Collections;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data {
	internal readonly struct MoveItemData {
		public readonly CoreObjectIdentifier Identifier;
		public readonly int NewIndex;
		public readonly int OldIndex;

		/// <summary>
		/// The parameter order is old index then new index, unlike the field order.
		/// </summary>
		public MoveItemData(CoreObjectIdentifier obj, int oldIndex, int newIndex) {
			Identifier = obj;
			OldIndex = oldIndex;
			NewIndex = newIndex;
		}
	}

	internal class MoveItemDataCollection : IEnumerable<MoveItemData> {
		private readonly List<MoveItemData> _items = new List<MoveItemData>();

		public MoveItemDataCollection() { }

		public MoveItemDataCollection(MoveItemDataCollection collection) {
			if (collection == null) {
				throw new ArgumentNullException(nameof(collection));
			}
			Push(collection);
		}

		public int Count {
			get { lock (_items) return _items.Count; }
		}

		public void Push(CoreObjectIdentifier obj, int oldIndex, int newIndex) {
			lock (_items) {
				_items.Add(new MoveItemData(obj, oldIndex, newIndex));
			}
		}

		public void Push(MoveItemData item) {
			lock (_items) {
				_items.Add(item);
			}
		}

		/// <summary>
		/// Takes the source's snapshot under the source's lock, then appends it under this lock, so
		/// the two locks are never held together.
		/// </summary>
		public void Push(MoveItemDataCollection collection) {
			Push(collection.ToList());
		}

		private void Push(List<MoveItemData> items) {
			lock (_items) {
				_items.AddRange(items);
			}
		}

		public MoveItemDataCollection Clone() => new MoveItemDataCollection(this);

		public void Merge(MoveItemDataCollection source) => Push(source);

		/// <summary>
		/// Drops every entry for the identifier, not just the latest one.
		/// </summary>
		public void Remove(CoreObjectIdentifier identifier) {
			lock (_items) {
				_items.RemoveAll(m => m.Identifier == identifier);
			}
		}

		public List<MoveItemData> ToList() {
			lock (_items) {
				return _items.ToList();
			}
		}

		/// <summary>
		/// ToList takes the same lock again, which the reentrant C# lock allows.
		/// </summary>
		public IEnumerator<MoveItemData> GetEnumerator() {
			lock (_items) {
				return ToList().GetEnumerator();
			}
		}
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	}
}
