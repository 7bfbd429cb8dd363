/*
 * Maps the properties model's additional user options onto runtime-model members: two flags, a
 * link to the owning user options, and a many-valued role to restricted list roles held through
 * link objects. The class reads and changes these through member handles taken by position. Its
 * Ensure, Get and Remove methods obtain, find or delete the link object for one role data. The
 * interface proxy offers the same handles except index 0.
 */
using System;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IPropertiesAdditionalUserOptionsDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("beaf640b-1be5-099e-d5bd-067b9922bdcb"));
        }
        /// <summary>
        /// Starts at index 1: the member at index 0, the user options role, is reached only through
        /// the class's RoleUserOptions.
        /// </summary>
        public static IRunTimeAttribute AttributeIsSuitableForAllRestrictedLists => (IRunTimeAttribute)RunTimeInterface().AllMembers[1];
        public static IRunTimeAttribute AttributeIsWithoutAllRestrictedLists => (IRunTimeAttribute)RunTimeInterface().AllMembers[2];
        public static IRunTimeRole RoleRestrictedListRoles => (IRunTimeRole)RunTimeInterface().AllMembers[3];
        public static IRunTimeRole RoleAdditionalUserOptionsRestrictedListRolesData => (IRunTimeRole)RunTimeInterface().AllMembers[4];
    }

    /// <summary>
    /// Class is purposed for convenient additional security parameters storage
    /// </summary>
    public class PropertiesAdditionalUserOptionsData : CoreObject, IPropertiesAdditionalUserOptionsData, IRestrictedListUserOptionsData
    {
        /// <summary>
        /// Protected constructor for COM to change implementation for current interface
        /// </summary>
        protected PropertiesAdditionalUserOptionsData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
        {
        }
        /// <summary>
        /// Deletes these options through the base class's PrivateDelete, the same call
        /// RemoveRoleRestrictedListRoles makes on a link object.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PropertiesAdditionalUserOptionsData));
        }
        /// <summary>
        /// Index 0 exists only among the class handles; the UserOptions property below reads and
        /// writes through it.
        /// </summary>
        public static IRunTimeRole RoleUserOptions => (IRunTimeRole)RunTimeClass().AllMembers[0];
        public static IRunTimeAttribute AttributeIsSuitableForAllRestrictedLists => (IRunTimeAttribute)RunTimeClass().AllMembers[1];
        public static IRunTimeAttribute AttributeIsWithoutAllRestrictedLists => (IRunTimeAttribute)RunTimeClass().AllMembers[2];
        public static IRunTimeRole RoleRestrictedListRoles => (IRunTimeRole)RunTimeClass().AllMembers[3];
        public static IRunTimeRole RoleAdditionalUserOptionsRestrictedListRolesData => (IRunTimeRole)RunTimeClass().AllMembers[4];
        public bool IsSuitableForAllRestrictedLists
        {
            // The two flags are stored separately, and each getter unboxes to bool, so a stored
            // null would throw.
            get { return (bool)GetMemberValue(AttributeIsSuitableForAllRestrictedLists); }
            set { SetMemberValue(AttributeIsSuitableForAllRestrictedLists, value); }
        }
        public bool IsWithoutAllRestrictedLists
        {
            get { return (bool)GetMemberValue(AttributeIsWithoutAllRestrictedLists); }
            set { SetMemberValue(AttributeIsWithoutAllRestrictedLists, value); }
        }
        /// <summary>
        /// Yields the link objects, whereas RestrictedListRoles yields IRestrictedListRoleData
        /// items; the methods below work on one link at a time.
        /// </summary>
        public ICoreObjectWrapperCollection<IAdditionalUserOptionsRestrictedListRolesData> AdditionalUserOptionsRestrictedListRolesData => (ICoreObjectWrapperCollection<IAdditionalUserOptionsRestrictedListRolesData>)GetMemberValue(RoleAdditionalUserOptionsRestrictedListRolesData);
        public ICoreObjectWrapperCollection<IRestrictedListRoleData> RestrictedListRoles => (ICoreObjectWrapperCollection<IRestrictedListRoleData>)GetMemberValue(RoleRestrictedListRoles);
        public IAdditionalUserOptionsRestrictedListRolesData EnsureRoleRestrictedListRoles(IRestrictedListRoleData obj)
        {
            // Returns EnsureByRole's result for obj on the RestrictedListRoles role, cast to the
            // link type rather than to IRestrictedListRoleData.
            return (IAdditionalUserOptionsRestrictedListRolesData)EnsureByRole(RoleRestrictedListRoles, obj);
        }
        public IAdditionalUserOptionsRestrictedListRolesData GetRoleRestrictedListRoles(IRestrictedListRoleData obj)
        {
            // Same lookup without the ensure step; RemoveRoleRestrictedListRoles treats a null
            // result as no existing link.
            return (IAdditionalUserOptionsRestrictedListRolesData)GetByRole(RoleRestrictedListRoles, obj);
        }
        public bool RemoveRoleRestrictedListRoles(IRestrictedListRoleData obj)
        {
            var model = (IAdditionalUserOptionsRestrictedListRolesData)GetByRole(RoleRestrictedListRoles, obj);
            // A missing link is reported as false instead of throwing.
            if (model == null)
            {
                return false;
            }
            // Deletes the link object only; obj, the restricted list role data, is not deleted by
            // this method.
            model.PrivateDelete();
            return true;
        }
        public IUserOptionsData UserOptions
        {
            // Role at index 0, linking these options to their IUserOptionsData; the setter
            // replaces it through SetMemberValue.
            get { return (IUserOptionsData)GetMemberValue(RoleUserOptions); }
            set { SetMemberValue(RoleUserOptions, value); }
        }
    }
}
#pragma warning restore 1591
