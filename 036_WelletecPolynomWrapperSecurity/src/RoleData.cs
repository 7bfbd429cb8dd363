using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>Роль</summary>
	public class RoleData : CoreObject, IRoleData
	{
		protected RoleData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Original) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public void Delete()
		{
			PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RoleData));
		}

		/// <summary>
		/// Positions in the run-time class; 2 and 3 are the roles the Tickets model adds to ISecurityElementData.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)RunTimeClass().AllMembers[0];
		public static IRunTimeAttribute AttributeCode => (IRunTimeAttribute)RunTimeClass().AllMembers[1];
		public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)RunTimeClass().AllMembers[4];
		public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)RunTimeClass().AllMembers[5];
		public static IRunTimeAttribute AttributeExternalId => (IRunTimeAttribute)RunTimeClass().AllMembers[6];
		public static IRunTimeRole RolePermissionRole => (IRunTimeRole)RunTimeClass().AllMembers[8];
		public static IRunTimeRole RolePermissions => (IRunTimeRole)RunTimeClass().AllMembers[7];
		public static IRunTimeRole RoleRolePosition => (IRunTimeRole)RunTimeClass().AllMembers[10];
		public static IRunTimeRole RolePositions => (IRunTimeRole)RunTimeClass().AllMembers[9];
		public static IRunTimeRole RoleUserRole => (IRunTimeRole)RunTimeClass().AllMembers[12];
		public static IRunTimeRole RoleUsers => (IRunTimeRole)RunTimeClass().AllMembers[11];

		public string Description
		{
			get => (string)GetMemberValue(AttributeDescription);
			set => SetMemberValue(AttributeDescription, value);
		}

		public string Code
		{
			get => (string)GetMemberValue(AttributeCode);
			set => SetMemberValue(AttributeCode, value);
		}

		public string Name
		{
			get => (string)GetMemberValue(AttributeName);
			set => SetMemberValue(AttributeName, value);
		}

		public System.Guid Id
		{
			get => (System.Guid)GetMemberValue(AttributeId);
			set => SetMemberValue(AttributeId, value);
		}

		public System.Guid ExternalId
		{
			get => (System.Guid)GetMemberValue(AttributeExternalId);
			set => SetMemberValue(AttributeExternalId, value);
		}

		public ICoreObjectWrapperCollection<IPermissionRole> PermissionRole => (ICoreObjectWrapperCollection<IPermissionRole>)GetMemberValue(RolePermissionRole);

		public ICoreObjectWrapperCollection<IPermissionData> Permissions => (ICoreObjectWrapperCollection<IPermissionData>)GetMemberValue(RolePermissions);

		public ICoreObjectWrapperCollection<IRolePosition> RolePosition => (ICoreObjectWrapperCollection<IRolePosition>)GetMemberValue(RoleRolePosition);

		public ICoreObjectWrapperCollection<IPositionData> Positions => (ICoreObjectWrapperCollection<IPositionData>)GetMemberValue(RolePositions);

		public ICoreObjectWrapperCollection<IUserRole> UserRole => (ICoreObjectWrapperCollection<IUserRole>)GetMemberValue(RoleUserRole);

		public ICoreObjectWrapperCollection<IUserData> Users => (ICoreObjectWrapperCollection<IUserData>)GetMemberValue(RoleUsers);

		public IPermissionRole EnsureRolePermissions(IPermissionData obj)
		{
			return (IPermissionRole)EnsureByRole(RolePermissions, obj);
		}

		public IPermissionRole GetRolePermissions(IPermissionData obj)
		{
			return (IPermissionRole)GetByRole(RolePermissions, obj);
		}

		public bool RemoveRolePermissions(IPermissionData obj)
		{
			var link = (IPermissionRole)GetByRole(RolePermissions, obj);
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		public IRolePosition EnsureRolePositions(IPositionData obj)
		{
			return (IRolePosition)EnsureByRole(RolePositions, obj);
		}

		public IRolePosition GetRolePositions(IPositionData obj)
		{
			return (IRolePosition)GetByRole(RolePositions, obj);
		}

		public bool RemoveRolePositions(IPositionData obj)
		{
			var link = (IRolePosition)GetByRole(RolePositions, obj);
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		public IUserRole EnsureRoleUsers(IUserData obj)
		{
			return (IUserRole)EnsureByRole(RoleUsers, obj);
		}

		public IUserRole GetRoleUsers(IUserData obj)
		{
			return (IUserRole)GetByRole(RoleUsers, obj);
		}

		public bool RemoveRoleUsers(IUserData obj)
		{
			var link = (IUserRole)GetByRole(RoleUsers, obj);
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}
	}
}
