/*
 * Wraps an IEnumPropertyDefinitionItem for the API layer without adding any members of its own.
 * ExecuteOperation and SetValue defer to the base class and return false for any index it does not
 * handle.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class EnumPropertyDefinitionItemImpl : SimpleRowPropertyDefinitionItemImpl, IEnumPropertyDefinitionItemImpl, ISimpleRowPropertyDefinitionItemImpl, IRowPropertyDefinitionItemImpl, IDeleteableApiObjectImpl, IObjectImpl, IEntityImpl, IAbleToHaveIdImpl
	{
		/// <summary>
		/// Passes the EnumPropertyDefinitionItem metadata to the base class and keeps the typed
		/// wrapped object.
		/// </summary>
		internal EnumPropertyDefinitionItemImpl(ObjectManager objectManager, IEnumPropertyDefinitionItem fullMdmEnumPropertyDefinitionItem) : base(objectManager, Metadata.Meta.Meta.EnumPropertyDefinitionItem, fullMdmEnumPropertyDefinitionItem)
		{
			EnumPropertyDefinitionItem = fullMdmEnumPropertyDefinitionItem;
		}

		public IEnumPropertyDefinitionItem EnumPropertyDefinitionItem { get; }

		/// <summary>
		/// The result is exactly what the base class returns, since no operation index is matched
		/// here.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			return false;
		}

		/// <summary>
		/// Likewise, writes succeed only for indexes accepted by the base class.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			return false;
		}
	}
}
