/*
 * Exposes a position from the FullMdm wrapper to the API, so that operations, member collections,
 * property reads and writes, and change notifications reach it by byte index. Each override first
 * offers the call to the base class and only checks its own members when the base returns false.
 * An unmatched index yields false. Parameters that refer to other API objects arrive as impl
 * wrappers; they are checked with EnsureValidOrNull and unwrapped to the underlying department,
 * user or role before the position is called, and a null parameter passes through as null.
 * Property-change notifications from the wrapped position are turned back into metadata property
 * events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class PositionImpl : SecurityElementImpl, IPositionImpl
	{
		internal PositionImpl(ObjectManager objectManager, IPosition fullMdmPosition)
			: base(objectManager, Meta.Position, fullMdmPosition)
		{
			// The same wrapped object goes to the base constructor, and the four interface
			// properties below all return it under different views.
			Position = fullMdmPosition;
		}

		public IPosition Position { get; }
		public IAbleToHaveChangeableName AbleToHaveChangeableName => Position;
		public IAbleToHaveId AbleToHaveId => Position;
		public IAbleToHaveName AbleToHaveName => Position;
		public IDeleteableApiObject DeleteableApiObject => Position;
		/// <summary>
		/// Operations are tried in a fixed order: the base class first, then delete, then the
		/// position's own operations. The first matching index runs the call and returns what
		/// ReturnVoid or ReturnResult gives, and false means no branch recognised the index.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			if (Meta.IntfDeleteableApiObject.Delete.Match(index))
			{
				Position.Delete();

				return operationImpl.ReturnVoid();
			}

			if (Meta.Position.MoveToByDestinationDepartment.Match(index))
			{
				var destinationDepartmentImpl = operationImpl.GetParamImpl<DepartmentImpl>(0);
				destinationDepartmentImpl.EnsureValidOrNull(nameof(destinationDepartmentImpl));

				// A null parameter stays null, so MoveTo receives null rather than a failed
				// unwrap; a non-null impl has already passed EnsureValidOrNull.
				IDepartment? destinationDepartment = destinationDepartmentImpl == null ? null : destinationDepartmentImpl.Department;

				Position.MoveTo(destinationDepartment);

				return operationImpl.ReturnVoid();
			}

			if (Meta.Position.AddUserByUser.Match(index))
			{
				var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
				userImpl.EnsureValidOrNull(nameof(userImpl));

				IUser? user = userImpl == null ? null : userImpl.User;

				Position.AddUser(user);

				return operationImpl.ReturnVoid();
			}

			if (Meta.Position.RemoveUserByUser.Match(index))
			{
				var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
				userImpl.EnsureValidOrNull(nameof(userImpl));

				IUser? user = userImpl == null ? null : userImpl.User;

				// Unlike AddUser, the value that RemoveUser returns is sent back to the caller
				// through ReturnResult.
				return operationImpl.ReturnResult(Position.RemoveUser(user));
			}

			if (Meta.Position.AddRoleByRole.Match(index))
			{
				var roleImpl = operationImpl.GetParamImpl<RoleImpl>(0);
				roleImpl.EnsureValidOrNull(nameof(roleImpl));

				IRole? role = roleImpl == null ? null : roleImpl.Role;

				Position.AddRole(role);

				return operationImpl.ReturnVoid();
			}

			if (Meta.Position.RemoveRoleByRole.Match(index))
			{
				var roleImpl = operationImpl.GetParamImpl<RoleImpl>(0);
				roleImpl.EnsureValidOrNull(nameof(roleImpl));

				IRole? role = roleImpl == null ? null : roleImpl.Role;

				return operationImpl.ReturnResult(Position.RemoveRole(role));
			}


			// Uses the same unwrap as the move branch but returns the value of CanMoveTo instead
			// of moving the position.
			if (Meta.Position.CanMoveToByDestinationDepartment.Match(index))
			{
				var destinationDepartmentImpl = operationImpl.GetParamImpl<DepartmentImpl>(0);
				destinationDepartmentImpl.EnsureValidOrNull(nameof(destinationDepartmentImpl));

				IDepartment? destinationDepartment = destinationDepartmentImpl == null ? null : destinationDepartmentImpl.Department;

				return operationImpl.ReturnResult(Position.CanMoveTo(destinationDepartment));
			}

			return false;
		}

		/// <summary>
		/// Both collections are built over the wrapped position's lists with the caller-supplied
		/// collectionId, and the method returns whatever IsAlive reports for the new collection.
		/// </summary>
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId))
				return true;

			if (Meta.Position.Users.Match(index))
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Position.Users, collectionId).IsAlive();

			if (Meta.Position.Roles.Match(index))
				return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Position.Roles, collectionId).IsAlive();

			return false;
		}

		protected override bool GetValue(byte index, out object? value)
		{
			if (base.GetValue(index, out value))
				return true;

			// Name and Id are interface members, so they are matched against Meta.Position as the
			// owning type rather than by index alone.
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Position, index))
			{
				value = Position.Name;
				return true;
			}

			if (Meta.Position.Department.Match(index))
			{
				// The department is returned as API object data built by the object manager, not
				// as the wrapped department itself.
				value = ObjectManager.GetApiObjectData(Position.Department);
				return true;
			}

			if (Meta.IntfAbleToHaveId.Id.Match(Meta.Position, index))
			{
				value = Position.Id;
				return true;
			}

			return false;
		}

		protected override bool SetValue(byte index, object? value)
		{
			if (base.SetValue(index, value))
				return true;

			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Position, index))
			{
				string currentValue = Position.Name;
				// A non-string value makes this cast throw InvalidCastException, while null is
				// accepted. The name is written only when it actually differs from the current
				// one.
				var newValue = (string?)value;
				if (currentValue != newValue)
					Position.Name = newValue;
				return true;
			}

			return false;
		}


		/// <summary>
		/// Name and Id are raised as interface members of Position, while Department is raised as a
		/// position member. Any other name produces only the base class's events.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				case nameof(IPosition.Name):
					EnqueuePropertyEvent(Meta.Position, Meta.IntfAbleToHaveChangeableName.Name);
					break;
				case nameof(IPosition.Department):
					EnqueuePropertyEvent(Meta.Position.Department);
					break;
				case nameof(IPosition.Id):
					EnqueuePropertyEvent(Meta.Position, Meta.IntfAbleToHaveId.Id);
					break;
			}
		}
	}
}
