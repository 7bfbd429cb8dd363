/*
 * Adapts a wrapped IApprovementStage to index-based member access, trying ModelObjectImpl first
 * and then this stage's own members. Name and Container come from shared interface descriptors.
 * They are matched together with the ApprovementStage descriptor to pick this type's variant of
 * the member. Only Name can be written; Container and IsReadOnly are read-only, and Delete is the
 * one operation added here. Change notifications for all three properties are forwarded as queued
 * property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class ApprovementStageImpl : ModelObjectImpl, IApprovementStageImpl
	{
		internal ApprovementStageImpl(ObjectManager objectManager, IApprovementStage fullMdmApprovementStage) :
			base(objectManager, Meta.Meta.ApprovementStage, fullMdmApprovementStage, true)
		{
			ApprovementStage = fullMdmApprovementStage;
		}

		public IApprovementStage ApprovementStage { get; }

		public IAbleToHaveChangeableName AbleToHaveChangeableName => ApprovementStage;
		public IAbleToHaveName AbleToHaveName => ApprovementStage;
		public IAccountableSecurityElementsContainerOwner AccountableSecurityElementsContainerOwner => ApprovementStage;
		public IDeleteableApiObject DeleteableApiObject => ApprovementStage;

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			#region void Delete()
			if (Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
			{
                ApprovementStage.Delete();
				return operationImpl.ReturnVoid();
			}
			#endregion

			return false;
		}

		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			#region public string Name { get; set; }
			// Interface members are matched on the owning type's descriptor as well as the index,
			// because the same Name descriptor is also used by other object types.
			if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.ApprovementStage, index))
			{
				value = ApprovementStage.Name;
				return true;
			}
			#endregion

			#region public ApiObjectProxy<ChangeableSecurityElementsContainer> Container { get; }
			// The container is returned as API object data built by ObjectManager, not as the
			// wrapped object.
			if (Meta.Meta.IntfAccountableSecurityElementsContainerOwner.Container.Match(Meta.Meta.ApprovementStage, index))
			{
				value = ObjectManager.GetApiObjectData(ApprovementStage.Container);
				return true;
			}
			#endregion

			#region public bool IsReadOnly { get; }
			if (Meta.Meta.ApprovementStage.IsReadOnly.Match(index))
			{
				value = ApprovementStage.IsReadOnly;
				return true;
			}
			#endregion

			return false;
		}

		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			#region public string Name { get; set; }
			if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.ApprovementStage, index))
			{
				string currentValue = ApprovementStage.Name;
				// A null value casts to a null string, while a value of any other type throws
				// InvalidCastException.
				string newValue = (string)value;
				// String inequality compares contents, so assigning an equal string leaves the
				// wrapped name untouched.
				if (currentValue != newValue)
                    ApprovementStage.Name = newValue;
				return true;
			}
			#endregion

			return false;
		}

		protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				case nameof(IAbleToHaveChangeableName.Name):
					// Events for shared-interface members carry the owning type's descriptor next
					// to the member descriptor, the same pairing the getters match on.
					EnqueuePropertyEvent(Meta.Meta.ApprovementStage, Meta.Meta.IntfAbleToHaveChangeableName.Name);
					break;
				case nameof(IAccountableSecurityElementsContainerOwner.Container):
					EnqueuePropertyEvent(Meta.Meta.ApprovementStage, Meta.Meta.IntfAccountableSecurityElementsContainerOwner.Container);
					break;
				case nameof(IApprovementStage.IsReadOnly):
					EnqueuePropertyEvent(Meta.Meta.ApprovementStage.IsReadOnly);
					break;
			}
		}
	}
}
