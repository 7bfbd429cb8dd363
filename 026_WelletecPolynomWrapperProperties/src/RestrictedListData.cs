/*
 * Wraps one engine CoreObject as a restricted list, turning typed property reads and writes into
 * GetMemberValue and SetMemberValue calls keyed by runtime-model members. The static members
 * resolve the runtime class from this C# type and pick members by fixed position in AllMembers:
 * positions 0 to 7 are attributes and 8 to 11 are roles, the same positions
 * IRestrictedListDataProxy uses for 3 to 11. Links to roles and group property owners go through
 * link objects. Ensure and Get ask the base class by role, and Remove deletes the link object it
 * finds. Every static accessor resolves the class again, so no member object is held between
 * calls.
 */
using System;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Security;


namespace Welletec.Polynom.Wrapper.Properties
{
    public class RestrictedListData : CoreObject, IRestrictedListData
    {                      
        /// <summary>
        /// The constructor is protected, so the object cannot be built with new outside this type
        /// or a subclass. It passes every argument to CoreObject, using Persistent storage and
        /// Normal state when the caller leaves them out.
        /// </summary>
        protected RestrictedListData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Normal) 
            : base(objectManager, cls, identifier, storageType, state)
        {
        }
             
        /// <summary>
        /// This is the public route to the base deletion of this object itself, unlike the Remove
        /// methods below, which delete only a link object.
        /// </summary>
        public void Delete() 
        { 
            base.PrivateDelete(); 
        } 
        
        /// <summary>
        /// Looks up the classifier by typeof(RestrictedListData) rather than by a Guid as the proxy
        /// classes do. Because the type is fixed here, a subclass still gets this class's
        /// classifier.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return ((IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RestrictedListData)));
        }

        public static IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                // Positions 0 to 2 (absolute code, name and description) are exposed only here,
                // not on IRestrictedListDataProxy.
                return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
            }
        }
        public static IRunTimeAttribute AttributeName
        {
            get
            {
                return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
            }
        }
        public static IRunTimeAttribute AttributeDescription
        {
            get
            {
                return (IRunTimeAttribute)RunTimeClass().AllMembers[2];
            }
        }
        public static IRunTimeAttribute AttributeIsMandatory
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
                // Position 8 is the first role; an attribute at this index would make the
                // IRunTimeRole cast throw.
                return (IRunTimeRole)RunTimeClass().AllMembers[8];
            }
        }               
        public static IRunTimeRole RoleRestrictedListRoleData
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[9];
            }
        }
        public static IRunTimeRole RoleGroupPropertyOwners
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[10];
            }
        }               
        public static IRunTimeRole RoleRestrictedListGroupPropertyOwnerData
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[11];
            }
        }              
        public string Code
        {
            get
            {
                // A string cast lets a null member value pass through as null.
                return (string)this.GetMemberValue(RestrictedListData.AttributeCode);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeCode, value);
            }
        }
        public int Code_H1
        {
            get
            {
                // Unboxing needs exactly a boxed int. A null member value throws
                // NullReferenceException here, and a value of another boxed type throws
                // InvalidCastException; for example, a boxed long 5 will not unbox to int.
                return (int)this.GetMemberValue(RestrictedListData.AttributeCode_H1);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeCode_H1, value);
            }
        }
        public Guid Code_H2
        {
            get
            {
                // The same unboxing rule as Code_H1 applies: the stored value must be a boxed
                // Guid, and null throws.
                return (Guid)this.GetMemberValue(RestrictedListData.AttributeCode_H2);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeCode_H2, value);
            }
        }
        public bool DefaultValue
        {
            get
            {
                return (bool)this.GetMemberValue(RestrictedListData.AttributeDefaultValue);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeDefaultValue, value);
            }
        }
        public bool IsMandatory
        {
            get
            {
                return (bool)this.GetMemberValue(RestrictedListData.AttributeIsMandatory);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeIsMandatory, value);
            }
        }
        public string Name
        {
            get
            {
                return (string)this.GetMemberValue(RestrictedListData.AttributeName);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeName, value);
            }
        }
        public string Description
        {
            get
            {
                return (string)this.GetMemberValue(RestrictedListData.AttributeDescription);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeDescription, value);
            }
        }
        public string AbsoluteCode
        {
            get
            {
                return (string)this.GetMemberValue(RestrictedListData.AttributeAbsoluteCode);
            }
            set
            {
                this.SetMemberValue(RestrictedListData.AttributeAbsoluteCode, value);
            }
        }
        public ICoreObjectWrapperCollection<IGroupPropertyOwnerData> GroupPropertyOwners
        {
            get
            {
                // There is no setter. The owners in this collection change through
                // EnsureRoleGroupPropertyOwners and RemoveRoleGroupPropertyOwners.
                return (ICoreObjectWrapperCollection<IGroupPropertyOwnerData>)this.GetMemberValue(RestrictedListData.RoleGroupPropertyOwners);
            }
        }
        
        public IRestrictedListGroupPropertyOwnerData EnsureRoleGroupPropertyOwners(IGroupPropertyOwnerData obj)
        {
            // Returns the link object between this list and obj rather than obj itself. The cast
            // expects the base to return an IRestrictedListGroupPropertyOwnerData for this role.
            return (IRestrictedListGroupPropertyOwnerData)this.EnsureByRole(RestrictedListData.RoleGroupPropertyOwners, obj);
        }

        public IRestrictedListGroupPropertyOwnerData GetRoleGroupPropertyOwners(IGroupPropertyOwnerData obj)
        {
            return (IRestrictedListGroupPropertyOwnerData)this.GetByRole(RestrictedListData.RoleGroupPropertyOwners, obj);
        }

        public bool RemoveRoleGroupPropertyOwners(IGroupPropertyOwnerData obj)
        {
            IRestrictedListGroupPropertyOwnerData rel = (IRestrictedListGroupPropertyOwnerData)this.GetByRole(RestrictedListData.RoleGroupPropertyOwners, obj);
            if (rel == null)
                return false;

            // Only the link found for obj is deleted, and obj and this list stay in place. A
            // return of true means that one link was removed.
            rel.PrivateDelete();
            return true;
        }    
        public ICoreObjectWrapperCollection<IRestrictedListGroupPropertyOwnerData> RestrictedListGroupPropertyOwnerData
        {
            get
            {
                // Exposes the link objects themselves under role 11, whereas GroupPropertyOwners
                // holds the owner objects under role 10.
                return (ICoreObjectWrapperCollection<IRestrictedListGroupPropertyOwnerData>)this.GetMemberValue(RestrictedListData.RoleRestrictedListGroupPropertyOwnerData);
            }
        }
        public ICoreObjectWrapperCollection<IRestrictedListRoleData> RestrictedListRoleData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IRestrictedListRoleData>)this.GetMemberValue(RestrictedListData.RoleRestrictedListRoleData);
            }
        }
        public ICoreObjectWrapperCollection<IRoleData> Roles
        {
            get
            {
                // Role 8 yields the IRoleData objects, and their links to this list are in
                // RestrictedListRoleData under role 9.
                return (ICoreObjectWrapperCollection<IRoleData>)this.GetMemberValue(RestrictedListData.RoleRoles);
            }
        }
        
        public IRestrictedListRoleData EnsureRoleRoles(IRoleData obj)
        {
            // Returns the IRestrictedListRoleData link for obj under role 8, which is the same
            // type that RestrictedListRoleData wraps.
            return (IRestrictedListRoleData)this.EnsureByRole(RestrictedListData.RoleRoles, obj);
        }

        public IRestrictedListRoleData GetRoleRoles(IRoleData obj)
        {
            return (IRestrictedListRoleData)this.GetByRole(RestrictedListData.RoleRoles, obj);
        }

        public bool RemoveRoleRoles(IRoleData obj)
        {
            IRestrictedListRoleData rel = (IRestrictedListRoleData)this.GetByRole(RestrictedListData.RoleRoles, obj);
            if (rel == null)
                return false;

            // Deletes only the link object, in the same way as RemoveRoleGroupPropertyOwners. A
            // return of false means GetByRole found no link for obj.
            rel.PrivateDelete();
            return true;
        }    }
}
