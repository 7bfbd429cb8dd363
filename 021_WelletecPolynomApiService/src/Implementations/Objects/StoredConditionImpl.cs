/*
 * Presents a stored condition to API callers: its owner scope, name, user options and condition,
 * plus a Delete operation. Each override tries the base class first and returns false for indexes
 * it does not know. Object-valued members are sent out as ApiObjectData and resolved back to
 * wrapped objects through ObjectManager when set. Property-change names from the wrapped object
 * are turned into queued API property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class StoredConditionImpl : ModelObjectImpl, IStoredConditionImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IObjectImpl, IEntityImpl, IDeleteableApiObjectImpl
	{
		public IStoredCondition StoredCondition { get; }
		/// <summary>
		/// All three interface views return the same wrapped StoredCondition, so Name and Delete
		/// act on that one object.
		/// </summary>
		public IAbleToHaveChangeableName AbleToHaveChangeableName => StoredCondition;
		public IAbleToHaveName AbleToHaveName => StoredCondition;
		public IDeleteableApiObject DeleteableApiObject => StoredCondition;

		internal StoredConditionImpl(ObjectManager objectManager, IStoredCondition fullMdmStoredCondition) : base(objectManager, Meta.StoredCondition, fullMdmStoredCondition, true)
		{
			StoredCondition = fullMdmStoredCondition;
		}

		/// <summary>
		/// Delete is matched by its interface descriptor, and the call returns no value through
		/// ReturnVoid.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
			{
				return true;
			}

			if (Meta.IntfDeleteableApiObject.Delete.Match(index))
			{
				DeleteableApiObject.Delete();

				return operationImpl.ReturnVoid();
			}

			return false;
		}

		/// <summary>
		/// UserOptions can be read here but has no branch in SetValue. Name is matched through the
		/// changeable-name interface in the context of Meta.StoredCondition.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}

			if (Meta.StoredCondition.OwnerScope.Match(index))
			{
				value = ObjectManager.GetApiObjectData(StoredCondition.OwnerScope);
				return true;
			}
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.StoredCondition, index))
			{
				value = AbleToHaveChangeableName.Name;
				return true;
			}
			if (Meta.StoredCondition.UserOptions.Match(index))
			{
				value = ObjectManager.GetApiObjectData(StoredCondition.UserOptions);
				return true;
			}
			if (Meta.StoredCondition.Condition.Match(index))
			{
				value = ObjectManager.GetApiObjectData(StoredCondition.Condition);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Writes by index and returns true once handled, even when the value is unchanged.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
			{
				return true;
			}

			if (Meta.StoredCondition.OwnerScope.Match(index))
			{
				var current = StoredCondition.OwnerScope;
				// The incoming ApiObjectData is resolved back to its implementation object. If
				// that lookup gives null, the null-conditional makes newValue null, so the owner
				// scope is cleared. The != on interface types compares references, so only a
				// different instance triggers a write.
				var newValue = ObjectManager.GetObjectImpl<IPropertyOwnerScopeImpl>((ApiObjectData)value, true)?.PropertyOwnerScope;
				if (current != newValue)
				{
					StoredCondition.OwnerScope = newValue;
				}
				return true;
			}
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.StoredCondition, index))
			{
				string current = AbleToHaveChangeableName.Name;
				string newValue = (string)value;
				if (current != newValue)
				{
					AbleToHaveChangeableName.Name = newValue;
				}
				return true;
			}
			if (Meta.StoredCondition.Condition.Match(index))
			{
				var current = StoredCondition.Condition;
				var newValue = ObjectManager.GetObjectImpl<IConditionImpl>((ApiObjectData)value, true)?.Condition;
				if (current != newValue)
				{
					StoredCondition.Condition = newValue;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// nameof(StoredCondition.Name) is just "Name", and it maps to the interface Name
		/// descriptor, not a StoredCondition one.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				case nameof(StoredCondition.OwnerScope):
					EnqueuePropertyEvent(Meta.StoredCondition.OwnerScope);
					return;
				case nameof(StoredCondition.Name):
					EnqueuePropertyEvent(Meta.StoredCondition, Meta.IntfAbleToHaveChangeableName.Name);
					return;
				case nameof(StoredCondition.UserOptions):
					EnqueuePropertyEvent(Meta.StoredCondition.UserOptions);
					return;
				case nameof(StoredCondition.Condition):
					EnqueuePropertyEvent(Meta.StoredCondition.Condition);
					return;
			}
		}
	}
}
