/*
 * Base class for property values that can be compared through a 32-bit hash and a Guid signature,
 * without building the value being compared. Both come either precomputed from a ValueHash passed
 * to the constructor or lazily from the subclass's ToBytes. Each is computed once under a shared
 * lock. GetHashCode returns the same hash, and Equals delegates to the abstract Equal.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Engine.Common.Types;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	/// <summary>
	/// Базовый класс для значений свойств с возможностью хэширования. Класс нужен для вычисления и проверки через хэш,
	/// создавать значение, для которого сравнивается, не нужно.
	/// </summary>
	public abstract class PropertyValueProxy : IPropertyValueProxy
	{
		protected readonly ICommonModelRegistry CommonModelRegistry;
		private readonly object _locker = new object();
		protected bool HasHash;
		protected bool HasSignature;
		private int _hash;
		private Guid _signature;

		protected PropertyValueProxy(PropertyDefinitionType propertyDefinitionType,
			ICommonModelRegistry commonModelRegistry, ValueHash? valueHash)
		{
			CommonModelRegistry = commonModelRegistry;
			PropertyDefinitionType = propertyDefinitionType;
			// Without a ValueHash both flags stay false, so the first call to Hash or GetSignature
			// computes the value from ToBytes.
			if (valueHash is not { } hash)
			{
				return;
			}

			HasHash = true;
			_hash = hash.Hash;
			HasSignature = true;
			_signature = hash.Signature;
		}

		public PropertyDefinitionType PropertyDefinitionType { get; }

		public int Hash
		{
			get
			{
				ComputeHash();
				return _hash;
			}
		}

		public bool IsNull { get; protected set; }

		public Guid GetSignature()
		{
			ComputeSignature();
			return _signature;
		}

		public virtual Dictionary<string, object> GetPropValueCreateParameters()
		{
			return new Dictionary<string, object>
			{
				{ "Hash", Hash }
			};
		}

		public abstract bool Suited(int operation, int options, IPropertyValueCommon pattern);

		public abstract string AsString();

		public abstract int CompareTo(IPropertyValueCommon otherValue);

		public abstract bool Equal(IPropertyValueCommon otherValue);

		public abstract byte[] ToBytes();

		public virtual bool IsFastEqual(int options)
		{
			// By default, only options equal to zero count as fast-equal.
			return options == 0;
		}

		#region Support methods

		private void ComputeHash()
		{
			lock (_locker)
			{
				// For a null value nothing is computed, and the field keeps its default, which is
				// then returned.
				if (HasHash || IsNull)
				{
					return;
				}

				var valueToBytes = ToBytes();
				_hash = ComputeIntHash(valueToBytes);

				HasHash = true;
			}
		}

		private void ComputeSignature()
		{
			lock (_locker)
			{
				if (HasSignature || IsNull)
				{
					return;
				}

				var valueToBytes = ToBytes();
				_signature = ComputeGuidHash(valueToBytes);

				HasSignature = true;
			}
		}

		public static int ComputeIntHash(byte[] valueToBytes)
		{
			return Fnv1A.ComputeHash32(valueToBytes);
		}

		public static Guid ComputeGuidHash(byte[] valueToBytes)
		{
			return FastMd5.CalculateToGuid(valueToBytes);
		}

		#endregion // Support methods

		public override bool Equals(object obj)
		{
			// Objects that do not implement IPropertyValueCommon reach Equal as null.
			return Equal(obj as IPropertyValueCommon);
		}

		public override int GetHashCode()
		{
			// Because this returns Hash, the first hashing in a dictionary or set triggers
			// ToBytes.
			return Hash;
		}
	}
}
