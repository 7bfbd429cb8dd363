/*
 * Holds the latest value written for each classifier member of one object, identified by its
 * CoreObjectIdentifier. Ensure inserts or overwrites a value and Merge applies another info's
 * values over these, so when both hold a member, the source's value wins. Equality is decided only
 * by identifier, not by member values.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data {
	internal class ModifiedMemberInfo : IEquatable<IIdentificable>, IEnumerable<KeyValuePair<IRunTimeClassifierMember, object>>, IDisposable {

		readonly ManagedDictionary<IRunTimeClassifierMember, object> _members = new ManagedDictionary<IRunTimeClassifierMember, object>(0, true);

		public ModifiedMemberInfo(CoreObjectIdentifier identifier) {
			Identifier = identifier;
		}

		public CoreObjectIdentifier Identifier {
			get;
		}

		public IEnumerator<KeyValuePair<IRunTimeClassifierMember, object>> GetEnumerator() => _members.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => _members.GetEnumerator();

		/// <summary>
		/// Matches any identificable whose GetIdentifier equals this info's identifier.
		/// </summary>
		public bool Equals(IIdentificable other) => Identifier.Equals(other.GetIdentifier());

		public void Ensure(IRunTimeClassifierMember member, object value) {
			_members[member] = value;
		}

		public IEnumerable<IRunTimeClassifierMember> GetInfoMembers() => _members.Keys;

		public void Merge(ModifiedMemberInfo source) {
			foreach (var value in source) {
				Ensure(value.Key, value.Value);
			}
		}

		public void Dispose() {
			_members?.Dispose();
		}
	}
}
