/*
 * Link object joining one PermissionData to one RoleData. The Permissions and Roles properties
 * each read or write a single end through the base member-value calls. Each uses the role found at
 * position 0 or 1 of the class's AllMembers list. PermissionData's Ensure, Get and Remove helpers
 * return or delete instances of this type.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	public class PermissionRole : CoreObject, IPermissionRole
	{

		#region Constructors of the PermissionRole class CODE SKELETON VER 4.0.23.1

		/// <summary>
		/// Protected constructor. By default the object is Persistent and starts in the Proxy
		/// state.
		/// </summary>
		protected PermissionRole(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Proxy) : base(objectManager, cls, identifier, storageType, state)
		{
		}


		/// <summary>
		/// Deletes current object.
		/// </summary>
		public void Delete()
		{
			PrivateDelete();
		}


		#endregion
		#region IStringInstanceRunTimeClass CODE SKELETON VER 4.0.23.1

		public static IRunTimeClass RunTimeClass()
		{
			// Resolved on every call from the factory by this CLR type, so both role accessors
			// repeat the lookup.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PermissionRole));
		}
		#endregion

		#region RTM - Properties CODE SKELETON VER 4.0.23.1

		public static IRunTimeRole RolePermissions
		{
			get
			{
				// Index 0 is the permission end and index 1 the role end. These positions must
				// match the member order of the runtime class.
				return (IRunTimeRole)RunTimeClass().AllMembers[0];
			}
		}


		public static IRunTimeRole RoleRoles
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[1];
			}
		}


		#endregion
		#region RTM - XmlDocProperties CODE SKELETON VER 4.0.23.1

		public IPermissionData Permissions
		{
			get
			{
				// Both getters cast to single-object interfaces, not collections, so each link
				// points at exactly one permission and one role.
				return (IPermissionData)GetMemberValue(RolePermissions);
			}
			set
			{
				SetMemberValue(RolePermissions, value);
			}
		}

		public IRoleData Roles
		{
			get
			{
				return (IRoleData)GetMemberValue(RoleRoles);
			}
			set
			{
				SetMemberValue(RoleRoles, value);
			}
		}

		#endregion
	}
}
