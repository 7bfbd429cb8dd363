/*
 * Provides extension helpers for runtime classes. GetValidRunTimeClassifierMember maps a member
 * declared on one classifier to the member with the same name on a given class. It caches the
 * result per (class, member) pair in a static dictionary, guarded by a lock on that dictionary.
 * IsAssociationClass tests whether a class is bound to an association.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel
{
	public static class RunTimeExtensinons
	{
		/// <summary>
		/// Serves as the cache key. Equality compares both fields with object Equals, and the hash
		/// combines them using the multiplier 397.
		/// </summary>
		private readonly struct RuntimeMemberStruct(
			IRunTimeClass theClass, IRunTimeClassifierMember classMember) : IEquatable<RuntimeMemberStruct>
		{
			public bool Equals(RuntimeMemberStruct other)
			{
				return Equals(_theClass, other._theClass) && Equals(_classMember, other._classMember);
			}

			public override bool Equals(object? obj)
			{
				return obj is RuntimeMemberStruct @struct && Equals(@struct);
			}

			public override int GetHashCode()
			{
				return ((_theClass != null ? _theClass.GetHashCode() : 0) * 397) ^ (_classMember != null ? _classMember.GetHashCode() : 0);
			}

			private readonly IRunTimeClass _theClass = theClass;
			private readonly IRunTimeClassifierMember _classMember = classMember;
		}

		private static readonly Dictionary<RuntimeMemberStruct, IRunTimeClassifierMember> CachedClassifierMembers = [];

		public static IRunTimeClassifierMember GetValidRunTimeClassifierMember(this IRunTimeClass cls, IRunTimeClassifierMember member)
		{
			IRunTimeClassifier owner = member.Owner;
			// A member already declared on the class itself is returned directly and never cached.
			if (cls == owner)
				return member;

			lock (CachedClassifierMembers)
			{
				var key = new RuntimeMemberStruct(cls, member);
				if (CachedClassifierMembers.TryGetValue(key, out var result))
					return result;

				// This compatibility check runs only on a cache miss. A failing pair throws and is
				// not cached, so it throws again on every call.
				if (!owner.ContainsImplementor(cls))
					throw new ArgumentException($"Member \"{member.FullName}\" not compatible with type \"{cls.QualifiedName}\".", nameof(member));

				// The return value is ignored, and whatever TryGetMember leaves in result is
				// cached and returned.
				cls.TryGetMember(member.Name, out result);

				CachedClassifierMembers.Add(key, result);

				return result;
			}
		}

		public static bool IsAssociationClass(this IRunTimeClass cls)
		{
			// A class counts as an association class exactly when its Association is set.
			return cls.Association is not null;
		}
	}
}
