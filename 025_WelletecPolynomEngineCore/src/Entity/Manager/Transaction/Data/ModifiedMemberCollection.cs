/*
 * Collects the modified member values of objects, grouped first by type id and then by object id,
 * with one ModifiedMemberInfo per object.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data {
	internal class ModifiedMemberCollection : IDisposable {

		readonly ManagedDictionary<short, ManagedDictionary<int, ModifiedMemberInfo>> _items = new ManagedDictionary<short, ManagedDictionary<int, ModifiedMemberInfo>>();

		/// <summary>
		/// Counts distinct type ids, not objects.
		/// </summary>
		public int Count => _items.Count;

		/// <summary>
		/// Creates the type group and the object's info on first use; a second value for the same
		/// member replaces the first.
		/// </summary>
		public void Add(CoreObjectIdentifier identifier, IRunTimeClassifierMember member, object value) {
			if (!_items.TryGetValue(identifier.TypeId, out var byClass)) {
				byClass = new ManagedDictionary<int, ModifiedMemberInfo>();
				_items.Add(identifier.TypeId, byClass);
			}

			if (!byClass.TryGetValue(identifier.ObjectId, out var item)) {
				item = new ModifiedMemberInfo(identifier);
				byClass.Add(identifier.ObjectId, item);
			}
			item.Ensure(member, value);
		}

		/// <summary>
		/// Builds a new map per type id; the bags hold the same ModifiedMemberInfo instances, so
		/// they stop being usable once this collection is disposed.
		/// </summary>
		public ManagedDictionary<short, ManagedBag<ModifiedMemberInfo>> GetInfosByClass() {
			return _items.ToManagedDictionary(t => t.Key, t => t.Value.Values.ToManagedBag());
		}

		public void Dispose() {
			foreach (var pair in _items) {
				foreach (var info in pair.Value.Values) {
					info.Dispose();
				}
				pair.Value.Dispose();
			}
			_items?.Dispose();
		}
	}
}
