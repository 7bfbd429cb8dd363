/*
 * Groups move records of one object by classifier member, each member holding a
 * MoveItemDataCollection, with all access guarded by a lock on the inner map. Clone and Merge copy
 * values, so merged collections share no MoveItemDataCollection instances.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data {

	internal class ManyEndMoveItemDataCollection : IEnumerable<KeyValuePair<IRunTimeClassifierMember, MoveItemDataCollection>>, IDisposable {

		readonly ManagedDictionary<IRunTimeClassifierMember, MoveItemDataCollection> _items = new ManagedDictionary<IRunTimeClassifierMember, MoveItemDataCollection>();

		public int Count {
			get { lock (_items) return _items.Count; }
		}

		public void Add(IRunTimeClassifierMember key, MoveItemDataCollection value) {
			lock (_items) {
				_items.Add(key, value);
			}
		}

		public bool Remove(IRunTimeClassifierMember key) {
			lock (_items) {
				return _items.Remove(key);
			}
		}

		public bool TryGetValue(IRunTimeClassifierMember key, out MoveItemDataCollection value) {
			lock (_items) {
				return _items.TryGetValue(key, out value);
			}
		}

		public ManyEndMoveItemDataCollection Clone() {
			ManyEndMoveItemDataCollection result = new ManyEndMoveItemDataCollection();
			lock (_items) {
				foreach (var item in _items) {
					result.Add(item.Key, item.Value.Clone());
				}
			}
			return result;
		}

		/// <summary>
		/// Holds this lock while enumerating the source; the source's enumerator locks the source
		/// only long enough to copy it. Existing members get the source records appended; new ones
		/// get a clone.
		/// </summary>
		public void Merge(ManyEndMoveItemDataCollection source) {
			lock (_items) {
				foreach (var item in source) {
					if (_items.TryGetValue(item.Key, out var current)) {
						current.Merge(item.Value);
					}
					else {
						_items.Add(item.Key, item.Value.Clone());
					}
				}
			}
		}

		/// <summary>
		/// Enumerates a copied list so the lock is not held during iteration.
		/// </summary>
		public IEnumerator<KeyValuePair<IRunTimeClassifierMember, MoveItemDataCollection>> GetEnumerator() {
			lock (_items) {
				return _items.ToList().GetEnumerator();
			}
		}
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Only the map is disposed; MoveItemDataCollection values are not disposable.
		/// </summary>
		public void Dispose() {
			_items?.Dispose();
		}
	}
}
