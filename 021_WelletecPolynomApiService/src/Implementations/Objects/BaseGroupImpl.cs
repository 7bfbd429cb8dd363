/*
 * Abstract base for group wrappers, serving the members every group shares. It uses the same index
 * dispatch as the other model objects: ModelObjectImpl first, then the group members, and false
 * when nothing matches. The operations return the group's path, create a table and give the
 * default location. Name and Description can be read and written, while Id and the parent group
 * are read-only. Several interface views come from casting the wrapped group, and change
 * notifications for the shared members are forwarded as queued property events.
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
	internal abstract class BaseGroupImpl : ModelObjectImpl, IBaseGroupImpl
	{
		internal BaseGroupImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IBaseGroup fullMdmBaseGroup) :
			base(objectManager, apiObjectMeta, fullMdmBaseGroup, true)
		{
			BaseGroup = fullMdmBaseGroup;
		}

		public IBaseGroup BaseGroup { get; }

		/// <summary>
		/// These views are explicit casts evaluated on each access, so an access throws
		/// InvalidCastException if the wrapped group does not implement that interface.
		/// </summary>
		public IAbleToHaveChangeableName AbleToHaveChangeableName => (Welletec.Polynom.Api.IAbleToHaveChangeableName)BaseGroup;
		public IAbleToHaveDescription AbleToHaveDescription => (Welletec.Polynom.Api.IAbleToHaveDescription)BaseGroup;
		public IAbleToHaveId AbleToHaveId => (Welletec.Polynom.Api.IAbleToHaveId)BaseGroup;
		public IAbleToHaveName AbleToHaveName => (Welletec.Polynom.Api.IAbleToHaveName)BaseGroup;
		public ILocateableApiObject LocateableApiObject => BaseGroup;

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			#region public ApiObjectProxy<ModelClassifier>[] GetPath()
			// ObjectManager converts the path returned by the wrapped group into a list of API
			// object data.
			if (Meta.Meta.BaseGroup.GetPath.Match(index))
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectDataList<IApiObject>(BaseGroup.GetPath()));
			#endregion

			#region public Table CreateTableAsync()
			// ObjectManager.GetData converts the table produced by the wrapped group before it is
			// returned.
			if (Meta.Meta.BaseGroup.CreateTableAsync.Match(index))
				return operationImpl.ReturnResult(ObjectManager.GetData(BaseGroup.CreateTableAsync()));
			#endregion

			#region ApiObjectProxy<ModelDirectory> GetDefaultLocation()
			if (Meta.Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
				return operationImpl.ReturnResult(BaseGroup.GetDefaultLocation());
			#endregion

			return false;
		}

		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			#region public string Name { get; set; }
			if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.BaseGroup, index))
			{
				// Name is read through the changeable-name interface cast, matching the interface
				// whose descriptor selected this branch.
				value = ((IAbleToHaveChangeableName)BaseGroup).Name;
				return true;
			}
			#endregion

			#region public string Description { get; set; }
			if (Meta.Meta.IntfAbleToHaveDescription.Description.Match(Meta.Meta.BaseGroup, index))
			{
				value = ((IAbleToHaveDescription)BaseGroup).Description;
				return true;
			}
			#endregion

			#region public long Id { get; }
			if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.BaseGroup, index))
			{
				value = ((IAbleToHaveId)BaseGroup).Id;
				return true;
			}
			#endregion
            
			#region public ApiObjectProxy<BaseGroup> BaseParentGroup { get; }
			// The parent group is returned as API object data from ObjectManager.
			if (Meta.Meta.BaseGroup.BaseParentGroup.Match(index))
			{
				value = ObjectManager.GetApiObjectData(BaseGroup.BaseParentGroup);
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
			if (Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.BaseGroup, index))
			{
				// Reading and writing use the same cast, and the setter runs only when the strings
				// differ; for example, renaming a group to its current name does nothing.
				string currentValue = ((IAbleToHaveChangeableName)BaseGroup).Name;
				// A value of any type other than string throws InvalidCastException here. Null
				// passes the cast and is written only if the current name is not already null.
				string newValue = (string)value;
				if (currentValue != newValue)
					((IAbleToHaveChangeableName)BaseGroup).Name = newValue;
				return true;
			}
			#endregion

			#region public string Description { get; set; }
			if (Meta.Meta.IntfAbleToHaveDescription.Description.Match(Meta.Meta.BaseGroup, index))
			{
				string currentValue = ((IAbleToHaveDescription)BaseGroup).Description;
				string newValue = (string)value;
				if (currentValue != newValue)
					((IAbleToHaveDescription)BaseGroup).Description = newValue;
				return true;
			}
			#endregion

			// Id and BaseParentGroup have no write branch, so writes to them return false.
			return false;
		}

		protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				// Shared-interface members are reported with the BaseGroup descriptor, the same
				// pairing the getters and setters match on.
				case nameof(IAbleToHaveChangeableName.Name):
					EnqueuePropertyEvent(Meta.Meta.BaseGroup, Meta.Meta.IntfAbleToHaveChangeableName.Name);
					break;
				case nameof(IAbleToHaveDescription.Description):
					EnqueuePropertyEvent(Meta.Meta.BaseGroup, Meta.Meta.IntfAbleToHaveDescription.Description);
					break;
				case nameof(IAbleToHaveId.Id):
					EnqueuePropertyEvent(Meta.Meta.BaseGroup, Meta.Meta.IntfAbleToHaveId.Id);
					break;
				case nameof(IBaseGroup.BaseParentGroup):
					EnqueuePropertyEvent(Meta.Meta.BaseGroup.BaseParentGroup);
					break;
			}
		}
	}
}
