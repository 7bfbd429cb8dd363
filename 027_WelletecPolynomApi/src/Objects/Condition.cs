/*
 * Abstract client-side proxy for a condition object on the remote Polynom API, giving derived
 * conditions an enabled flag, an id and the property-owner scope operations. Values are held in
 * backing fields that RequestData and SendData get by ref and that SetValue fills when the base
 * pushes data by index. Enumeration and collection calls forward to ProxyClient typed as
 * ICondition, and scope combinations wrap this condition in a DynamicPropertyOwnerScope.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using ApiM = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects
{
	internal abstract class Condition: ApiObject, ICondition, IAbleToHaveId
	{
		private bool _enabled;
		private Guid _id;

		/// <summary>
		/// Protected, so only derived condition types construct it, passing metadata and object id
		/// on to ApiObject.
		/// </summary>
		protected Condition(ApiObjectMeta apiObjectMeta, int objectId): base(apiObjectMeta, objectId)
		{
		}

		/// <summary>
		/// Enabled is a Condition member itself, so the single-key RequestData and SendData
		/// overloads are used; Id instead pairs an interface key with Meta.Condition.
		/// </summary>
		public bool Enabled
		{
			get { return this.RequestData(Meta.Condition.Enabled, ref _enabled); }
			set { this.SendData(Meta.Condition.Enabled, ref _enabled, value); }
		}

		public Guid Id
		{
			get { return this.RequestData(Meta.Condition, Meta.IntfAbleToHaveId.Id, ref _id); }
		}

		/// <summary>
		/// T is turned into an int type code now; the remote request inside the lambda runs only
		/// when DirectEnumerable invokes its factory.
		/// </summary>
		public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
		{
			var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
			return new DirectEnumerable<T>(() =>
				new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, ICondition>(this, ApiM.IntfPropertyOwnerScope.GetEnumerableWithTypesT,
					objectType)));
		}

		public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
		{
			var objectType = ProxyClient.GetApiObjectType(typeof(T));
			return new DirectEnumerable<IPropertyOwnerScopeItem>(() =>
				new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)));
		}

		/// <summary>
		/// Except, Intersect and Union fix LinkedWithOptions.Any; only LinkedWith passes the
		/// caller's options through.
		/// </summary>
		public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
		}

		public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
		}

		public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.UnionPropertyOwnerScope, LinkedWithOptions.Any);
		}

		public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
		{
			return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, ApiM.LinkedWithPropertyOwnerScope, options);
		}

		/// <summary>
		/// Virtual, so a derived condition can replace the default base DeleteThis.
		/// </summary>
		public virtual void Delete()
		{
			DeleteThis();
		}

		public bool Contains(IPropertyOwner propertyOwner)
		{
			return ProxyClient.Execute<bool, ICondition>(this, ApiM.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
		}

		public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
		{
			var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
			return ProxyClient.ExecuteCollection<T, ICondition>(this, ApiM.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
		}

		#region ApiObject implementation
		/// <summary>
		/// Base first, then Enabled and Id; unboxing throws if the value is null or another type,
		/// and false means the index is neither.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			if (ApiM.Condition.Enabled.Match(index))
			{
				_enabled = (bool)value;
				return true;
			}

			if (ApiM.IntfAbleToHaveId.Id.Match(ApiM.Condition, index))
			{
				_id = (Guid)value;
				return true;
			}

			return false;
		}

		/// <summary>
		/// After the base, only Enabled is readable here; an Id index returns false.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			if (ApiM.Condition.Enabled.Match(index))
			{
				value = _enabled;
				return true;
			}

			return false;
		}
		#endregion
	}
}
