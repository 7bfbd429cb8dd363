/*
 * Exposes a session metadata object through the model-object layer and answers operations by
 * index: the base class gets the first chance, and only the property-definition lookup is handled
 * here.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	using Welletec.Polynom.Api.Metadata.Meta;
	using Welletec.Polynom.Api.Service.Implementations.Interfaces;
	using Welletec.Polynom.Api.Service.Implementations.Operations;
	using Welletec.Polynom.Api.Service.Internal;
	using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

	internal class SessionMetadataImpl : ModelObjectImpl, ISessionMetadataImpl
	{
		internal SessionMetadataImpl(ObjectManager objectManager, ISessionMetadata fullMdmSessionMetadata)
			: base(objectManager, Meta.SessionMetadata, fullMdmSessionMetadata, isMetadataObject: true)
		{
			SessionMetadata = fullMdmSessionMetadata;
		}

		public ISessionMetadata SessionMetadata { get; }

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			// Base operations take precedence, so an index the base class handles never reaches
			// the lookup below.
			if (base.ExecuteOperation(operationImpl, index))
			{
				return true;
			}

			if (Meta.SessionMetadata.GetPropertyDefinitionMetadataByPropertyType.Match(index))
			{
				// Parameter 0 is read as a ushort and cast straight to PropertyType, with no range
				// check here.
				var propertyType = (Welletec.Polynom.Api.PropertyType)operationImpl.GetParam<ushort>(0);

				return operationImpl.ReturnResult(ObjectManager.GetPropertyDefinitionMetadata(ObjectManager, propertyType));
			}

			return false;
		}

		protected override bool SetValue(byte index, object value)
		{
			// No property of its own is settable, so the result is always whatever the base class
			// returns.
			if (base.SetValue(index, value))
			{
				return true;
			}

			return false;
		}
	}
}
