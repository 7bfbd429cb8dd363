/*
 * Base for property value wrappers that derive a 32-bit hash and a Guid signature from the bytes
 * produced by ToBytes. Each is computed lazily on first request, at most once, under a shared
 * lock, unless a ValueHash passed to the constructor supplies both up front. Equals delegates to
 * Equal, and GetHashCode delegates to Hash.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
	public abstract class PropertyValueProxy : IPropertyValueProxy
	{
		/// <summary>
		/// Guards both lazy computations, so checking HasHash or HasSignature and setting it happen
		/// together.
		/// </summary>
		private readonly object _locker = new object();
		protected readonly ICommonModelRegistry CommonModelRegistry;
		protected bool HasHash = false;

		protected bool HasSignature = false;
		private int _hash;
		private Guid _signature;

		protected PropertyValueProxy(PropertyDefinitionType propertyDefinitionType, 
			ICommonModelRegistry commonModelRegistry, ValueHash? valueHash)
		{
			CommonModelRegistry = commonModelRegistry;
			PropertyDefinitionType = propertyDefinitionType;
			// A supplied ValueHash sets both values, so ToBytes is never called for hashing on
			// this instance.
			if (valueHash != null)
			{
				HasHash = true;
				_hash = valueHash.Value.Hash;
				HasSignature = true;
				_signature = valueHash.Value.Signature;
			}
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

		public abstract bool Suited(int operation, int options, IPropertyValueCommon pattern);

		/// <summary>
		/// Reading Hash here forces the lazy hash computation; subclasses can add their own entries
		/// to the returned dictionary.
		/// </summary>
		public virtual Dictionary<string, object> GetPropValueCreateParameters()
		{
			return new Dictionary<string, object>
			{
				{ "Hash", Hash },
			};
		}

		public abstract string AsString();

		public abstract int CompareTo(IPropertyValueCommon otherValue);

		public abstract bool Equal(IPropertyValueCommon otherValue);

		/// <summary>
		/// Only an options value of zero counts as fast-comparable here; subclasses may widen this.
		/// </summary>
		public virtual bool IsFastEqual(int options)
		{
			return options == 0;
		}

		public abstract byte[] ToBytes();

		private void ComputeHash()
		{
			lock (_locker)
			{
				// For a null value nothing is computed, and the hash keeps whatever value it
				// already had.
				if (HasHash || IsNull)
				{
					return;
				}

				var bytes = ToBytes();
				_hash = ComputeIntHash(bytes);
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

				var bytes = ToBytes();
				_signature = ComputeGuidHash(bytes);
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

		public override bool Equals(object? obj)
		{
			return Equal(obj as IPropertyValueCommon);
		}

		public override int GetHashCode()
		{
			return Hash;
		}
	}
}
