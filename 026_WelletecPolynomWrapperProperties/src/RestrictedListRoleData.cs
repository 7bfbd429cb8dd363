/*
 * Wraps one engine CoreObject as the link between a restricted list and a role, along with its own
 * links to additional user options. The static accessors resolve the runtime class from this C#
 * type and read roles at positions 0 to 3 of AllMembers, in the same order
 * IRestrictedListRoleDataProxy uses. RestrictedList and Roles are single references with getters
 * and setters. The user-option role, by contrast, is a collection that changes through Ensure, Get
 * and Remove, each of which works on the link object for one option.
 */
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
    public class RestrictedListRoleData : CoreObject, IRestrictedListRoleData
    {                      
        /// <summary>
        /// Passes every argument to CoreObject; if storage and state are left out, they default to
        /// Persistent and Normal.
        /// </summary>
        protected RestrictedListRoleData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Normal) 
            : base(objectManager, cls, identifier, storageType, state)
        {
        }
             
        public void Delete() 
        { 
            base.PrivateDelete(); 
        } 
        
        /// <summary>
        /// The class is resolved again on every call from typeof(RestrictedListRoleData), and none
        /// of the role accessors caches the result.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return ((IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RestrictedListRoleData)));
        }

        public static IRunTimeRole RoleRestrictedList
        {
            get
            {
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
        public static IRunTimeRole RoleAdditionalUserOptions
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[2];
            }
        }               
        public static IRunTimeRole RoleAdditionalUserOptionsRestrictedListRolesData
        {
            get
            {
                return (IRunTimeRole)RunTimeClass().AllMembers[3];
            }
        }              
        public ICoreObjectWrapperCollection<IRestrictedListUserOptionsData> AdditionalUserOptions
        {
            get
            {
                // This is a read-only collection of option objects under role 2; their link
                // objects are in AdditionalUserOptionsRestrictedListRolesData under role 3.
                return (ICoreObjectWrapperCollection<IRestrictedListUserOptionsData>)this.GetMemberValue(RestrictedListRoleData.RoleAdditionalUserOptions);
            }
        }
        
        public IAdditionalUserOptionsRestrictedListRolesData EnsureRoleAdditionalUserOptions(IRestrictedListUserOptionsData obj)
        {
            // Returns the IAdditionalUserOptionsRestrictedListRolesData link for obj, not obj
            // itself.
            return (IAdditionalUserOptionsRestrictedListRolesData)this.EnsureByRole(RestrictedListRoleData.RoleAdditionalUserOptions, obj);
        }

        public IAdditionalUserOptionsRestrictedListRolesData GetRoleAdditionalUserOptions(IRestrictedListUserOptionsData obj)
        {
            return (IAdditionalUserOptionsRestrictedListRolesData)this.GetByRole(RestrictedListRoleData.RoleAdditionalUserOptions, obj);
        }

        public bool RemoveRoleAdditionalUserOptions(IRestrictedListUserOptionsData obj)
        {
            IAdditionalUserOptionsRestrictedListRolesData rel = (IAdditionalUserOptionsRestrictedListRolesData)this.GetByRole(RestrictedListRoleData.RoleAdditionalUserOptions, obj);
            if (rel == null)
                return false;

            // Deletes only the link that was found, so obj stays in place. A return of false means
            // no link for obj was found.
            rel.PrivateDelete();
            return true;
        }    
        public ICoreObjectWrapperCollection<IAdditionalUserOptionsRestrictedListRolesData> AdditionalUserOptionsRestrictedListRolesData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IAdditionalUserOptionsRestrictedListRolesData>)this.GetMemberValue(RestrictedListRoleData.RoleAdditionalUserOptionsRestrictedListRolesData);
            }
        }
        public IRestrictedListData RestrictedList
        {
            get
            {
                // This is a single-valued role: the getter casts one object, with null passing
                // through as null, and the setter replaces the reference through SetMemberValue.
                return (IRestrictedListData)this.GetMemberValue(RestrictedListRoleData.RoleRestrictedList);
            }
            set
            {
                this.SetMemberValue(RestrictedListRoleData.RoleRestrictedList, value);
            }
        }
        public IRoleData Roles
        {
            get
            {
                // Although it is named Roles, this is a single IRoleData reference, unlike the
                // Roles collection on RestrictedListData.
                return (IRoleData)this.GetMemberValue(RestrictedListRoleData.RoleRoles);
            }
            set
            {
                this.SetMemberValue(RestrictedListRoleData.RoleRoles, value);
            }
        }
    }
}
