/*
 * Abstract base for catalog wrappers: the concrete subclass supplies its own object descriptor,
 * and this class serves the members every catalog shares. Index dispatch goes to ModelObjectImpl
 * first. It then goes to the read-only Name and Id and to the default-location operation. No
 * property is writable at this level.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal abstract class BaseCatalogImpl : ModelObjectImpl, IBaseCatalogImpl
	{
		/// <summary>
		/// apiObjectMeta comes from the subclass and is passed on to the base, but the shared
		/// members below are still matched against the BaseCatalog descriptor.
		/// </summary>
		internal BaseCatalogImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IBaseCatalog fullMdmBaseCatalog) :
			base(objectManager, apiObjectMeta, fullMdmBaseCatalog, true)
		{
			BaseCatalog = fullMdmBaseCatalog;
		}

		public IBaseCatalog BaseCatalog { get; }

		public IAbleToHaveId AbleToHaveId => BaseCatalog;
		public IAbleToHaveName AbleToHaveName => BaseCatalog;
		public ILocateableApiObject LocateableApiObject => BaseCatalog;

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			#region ApiObjectProxy<ModelDirectory> GetDefaultLocation()
			// The default location is handed to ReturnResult exactly as the wrapped catalog
			// returns it.
			if (Meta.Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
				return operationImpl.ReturnResult(BaseCatalog.GetDefaultLocation());
			#endregion

			return false;
		}

		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			#region public string Name { get; }
			if (Meta.Meta.IntfAbleToHaveName.Name.Match(Meta.Meta.BaseCatalog, index))
			{
				value = BaseCatalog.Name;
				return true;
			}
			#endregion

			#region public long Id { get; }
			if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.BaseCatalog, index))
			{
				value = BaseCatalog.Id;
				return true;
			}
			#endregion

			return false;
		}

		/// <summary>
		/// Nothing is writable here, so this override only defers to the base; subclasses can add
		/// writable members by overriding it again.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			return false;
		}

		protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				// Name and Id changes are reported under the BaseCatalog descriptor paired with
				// their interface descriptors.
				case nameof(IAbleToHaveName.Name):
					EnqueuePropertyEvent(Meta.Meta.BaseCatalog, Meta.Meta.IntfAbleToHaveName.Name);
					break;
				case nameof(IAbleToHaveId.Id):
					EnqueuePropertyEvent(Meta.Meta.BaseCatalog, Meta.Meta.IntfAbleToHaveId.Id);
					break;
			}
		}
	}
}
