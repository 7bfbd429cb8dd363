/*
 * Typed wrapper over a runtime-model object of the PermissionData class. Every property reads or
 * writes its value through the base CoreObject member-value calls, keyed by a runtime attribute or
 * role. The static Attribute and Role accessors find that member by its position in the class's
 * AllMembers list, resolving it on each call through RunTimeClass(). Those positions must
 * therefore match the member order the runtime model reports for this type. Links to roles go
 * through PermissionRole link objects, which the Roles helpers ensure, fetch or delete.
 */
using System;
using System.ComponentModel;

using Welletec.Polynom.Wrapper.Common;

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
	public class PermissionData : CoreObject, IPermissionData
	{

		#region Constructors of the PermissionData class CODE SKELETON VER 4.0.23.1

		/// <summary>
		/// Protected, so code outside this type and its subclasses cannot construct it directly. By
		/// default the object is Persistent and starts in the Proxy state.
		/// </summary>
		protected PermissionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Proxy) : base(objectManager, cls, identifier, storageType, state)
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
			// The classifier is fetched from the factory by this CLR type on every call, so each
			// Attribute or Role accessor repeats this lookup.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PermissionData));
		}
		#endregion

		#region RTM - Properties CODE SKELETON VER 4.0.23.1

		public static IRunTimeAttribute AttributeAbsoluteCode
		{
			get
			{
				// Positions 0 to 7 are attributes and positions 8 and 9 are roles. This order
				// (AbsoluteCode, Description, Name, Id, Code, ...) differs from the order the
				// properties are declared below. An inserted or reordered model member shifts
				// every index, so a cast may fail or pick the wrong member.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}


		public static IRunTimeAttribute AttributeDescription
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}


		public static IRunTimeAttribute AttributeName
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
		}


		public static IRunTimeAttribute AttributeId
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[3];
			}
		}


		public static IRunTimeAttribute AttributeCode
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}


		public static IRunTimeAttribute AttributeCode_H1
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[5];
			}
		}


		public static IRunTimeAttribute AttributeCode_H2
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[6];
			}
		}


		public static IRunTimeAttribute AttributeDefaultValue
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[7];
			}
		}


		public static IRunTimeRole RoleRoles
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}


		public static IRunTimeRole RolePermissionRole
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}


		#endregion
		#region RTM - XmlDocProperties CODE SKELETON VER 4.0.23.1

		public string Code
		{
			get
			{
				return (string)GetMemberValue(AttributeCode);
			}
			set
			{
				SetMemberValue(AttributeCode, value);
			}
		}

		public int Code_H1
		{
			get
			{
				// Unboxed straight to int, so a null stored value would throw instead of reading
				// as 0. Code_H2 and Id do the same with Guid, and DefaultValue with bool.
				return (int)GetMemberValue(AttributeCode_H1);
			}
			set
			{
				SetMemberValue(AttributeCode_H1, value);
			}
		}

		public Guid Code_H2
		{
			get
			{
				return (Guid)GetMemberValue(AttributeCode_H2);
			}
			set
			{
				SetMemberValue(AttributeCode_H2, value);
			}
		}

		public bool DefaultValue
		{
			get
			{
				return (bool)GetMemberValue(AttributeDefaultValue);
			}
			set
			{
				SetMemberValue(AttributeDefaultValue, value);
			}
		}

		public string Description
		{
			get
			{
				return (string)GetMemberValue(AttributeDescription);
			}
			set
			{
				SetMemberValue(AttributeDescription, value);
			}
		}

		public string Name
		{
			get
			{
				return (string)GetMemberValue(AttributeName);
			}
			set
			{
				SetMemberValue(AttributeName, value);
			}
		}

		public Guid Id
		{
			get
			{
				return (Guid)GetMemberValue(AttributeId);
			}
			set
			{
				SetMemberValue(AttributeId, value);
			}
		}

		public string AbsoluteCode
		{
			get
			{
				return (string)GetMemberValue(AttributeAbsoluteCode);
			}
			set
			{
				SetMemberValue(AttributeAbsoluteCode, value);
			}
		}

		public ICoreObjectWrapperCollection<IPermissionRole> PermissionRole
		{
			get
			{
				// Read-only: returns whatever the base yields for this role, cast to the typed
				// wrapper collection. Links are changed through the Roles helpers below, not
				// through a setter.
				return (ICoreObjectWrapperCollection<IPermissionRole>)GetMemberValue(RolePermissionRole);
			}
		}

		public ICoreObjectWrapperCollection<IRoleData> Roles
		{
			get
			{
				// Through this role the property yields the linked IRoleData objects. The helpers
				// below use the same role but return the IPermissionRole link for one given role.
				return (ICoreObjectWrapperCollection<IRoleData>)GetMemberValue(RoleRoles);
			}
		}

		public IPermissionRole EnsureRoleRoles(IRoleData obj)
		{
			// Returns the link object that EnsureByRole yields for this permission and obj, cast
			// to IPermissionRole.
			return (IPermissionRole)EnsureByRole(RoleRoles, obj);
		}

		public IPermissionRole GetRoleRoles(IRoleData obj)
		{
			return (IPermissionRole)GetByRole(RoleRoles, obj);
		}

		public bool RemoveRoleRoles(IRoleData obj)
		{
			// Looks up the link between this permission and obj. When none exists, nothing is
			// deleted and false is returned.
			IPermissionRole ao = (IPermissionRole)GetByRole(RoleRoles, obj);
			if (ao == null)
			{
				return false;
			}
			// PrivateDelete is called on the link object, not on obj. True reports that a link was
			// found and deleted.
			ao.PrivateDelete();
			return true;
		}
		#endregion
	}
}
