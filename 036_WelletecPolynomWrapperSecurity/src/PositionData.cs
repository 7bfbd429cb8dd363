using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>Должность</summary>
	public class PositionData : CoreObject, IPositionData
	{
		protected PositionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Original) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public void Delete()
		{
			PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PositionData));
		}

		/// <summary>
		/// Positions in the run-time class; 2 and 3 are the roles the Tickets model adds to ISecurityElementData.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)RunTimeClass().AllMembers[0];
		public static IRunTimeAttribute AttributeCode => (IRunTimeAttribute)RunTimeClass().AllMembers[1];
		public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)RunTimeClass().AllMembers[4];
		public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)RunTimeClass().AllMembers[5];
		public static IRunTimeAttribute AttributeExternalId => (IRunTimeAttribute)RunTimeClass().AllMembers[6];
		public static IRunTimeRole RoleDepartment => (IRunTimeRole)RunTimeClass().AllMembers[7];
		public static IRunTimeRole RoleRolePosition => (IRunTimeRole)RunTimeClass().AllMembers[9];
		public static IRunTimeRole RoleRoles => (IRunTimeRole)RunTimeClass().AllMembers[8];
		public static IRunTimeRole RoleUserPosition => (IRunTimeRole)RunTimeClass().AllMembers[11];
		public static IRunTimeRole RoleUsers => (IRunTimeRole)RunTimeClass().AllMembers[10];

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

		public IDepartmentData Department
		{
			get => (IDepartmentData)GetMemberValue(RoleDepartment);
			set => SetMemberValue(RoleDepartment, value);
		}

		public ICoreObjectWrapperCollection<IRolePosition> RolePosition => (ICoreObjectWrapperCollection<IRolePosition>)GetMemberValue(RoleRolePosition);

		public ICoreObjectWrapperCollection<IRoleData> Roles => (ICoreObjectWrapperCollection<IRoleData>)GetMemberValue(RoleRoles);

		public ICoreObjectWrapperCollection<IUserPosition> UserPosition => (ICoreObjectWrapperCollection<IUserPosition>)GetMemberValue(RoleUserPosition);

		public ICoreObjectWrapperCollection<IUserData> Users => (ICoreObjectWrapperCollection<IUserData>)GetMemberValue(RoleUsers);

		public IRolePosition EnsureRoleRoles(IRoleData obj)
		{
			return (IRolePosition)EnsureByRole(RoleRoles, obj);
		}

		public IRolePosition GetRoleRoles(IRoleData obj)
		{
			return (IRolePosition)GetByRole(RoleRoles, obj);
		}

		public bool RemoveRoleRoles(IRoleData obj)
		{
			var link = (IRolePosition)GetByRole(RoleRoles, obj);
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		public IUserPosition EnsureRoleUsers(IUserData obj)
		{
			return (IUserPosition)EnsureByRole(RoleUsers, obj);
		}

		public IUserPosition GetRoleUsers(IUserData obj)
		{
			return (IUserPosition)GetByRole(RoleUsers, obj);
		}

		public bool RemoveRoleUsers(IUserData obj)
		{
			var link = (IUserPosition)GetByRole(RoleUsers, obj);
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}
	}
}
