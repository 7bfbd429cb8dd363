/*
 * Models a node of a catalog tree as a persisted CoreObject with a description, a name and a Guid
 * id. It also holds a direct parent and its children, the catalog it belongs to, the catalog it is
 * a root of, and AllParentNodes and AllChildNodes collections. Every property reads or writes
 * through the inherited member-value calls, using a runtime descriptor that a static accessor
 * fetches by index from this class's classifier. The AllParentNodes and AllChildNodes roles also
 * carry CatalogNodeToCatalogNodeData objects for each partner node, and the Ensure, Get and Remove
 * methods reach those objects through the partner node.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core;
using System;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using System.ComponentModel;
namespace Welletec.Polynom.Wrapper.Common
{
    // AbleToHaveNameData
    // AbleToHaveDescriptionData
    // AbleToHaveIdData
    // BaseGroupData
    public abstract class BaseGroupData : CoreObject, Welletec.Polynom.Wrapper.Common.IBaseGroupData
    {
        /// <summary>
        /// Protected, so only derived classes construct nodes; defaults are Persistent storage and
        /// Init state, and all arguments pass straight to CoreObject.
        /// </summary>
        protected BaseGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Init) : base(objectManager, cls, identifier, storageType, state)
        {
        }
        public static IRunTimeClass RunTimeClass()
        {
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BaseGroupData)) as IRunTimeClass;
        }
        public static IRunTimeAttribute AttributeDescription
        {
            // Member indices are per class: here Description is 0, Name 1 and Id 2, so a Name
            // lookup reads AllMembers[1]. If the classifier's order differs, each property reads
            // or writes the neighbouring member instead.
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[0] as IRunTimeAttribute; }
        }
        public string Description
        {
            get { return (string)GetMemberValue(AttributeDescription /*Description*/); }
            set { SetMemberValue(AttributeDescription /*Description*/, value); }
        }
        public static IRunTimeAttribute AttributeName
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[1] as IRunTimeAttribute; }
        }
        public string Name
        {
            get { return (string)GetMemberValue(AttributeName /*Name*/); }
            set { SetMemberValue(AttributeName /*Name*/, value); }
        }
        public static IRunTimeAttribute AttributeId
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[2] as IRunTimeAttribute; }
        }
        public Guid Id
        {
            get { return (Guid)GetMemberValue(AttributeId /*Id*/); }
            set { SetMemberValue(AttributeId /*Id*/, value); }
        }
        public static IRunTimeRole RoleChildNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[3] as IRunTimeRole; }
        }
        public ICoreObjectWrapperCollection<IBaseGroupData> ChildNodes
        {
            get { return (ICoreObjectWrapperCollection<IBaseGroupData>)GetMemberValue(RoleChildNodes /*ChildNodes*/); }
        }
        public static IRunTimeRole RoleParentNode
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[4] as IRunTimeRole; }
        }
        public IBaseGroupData ParentNode
        {
            get { return (IBaseGroupData)GetMemberValue(RoleParentNode /*ParentNode*/); }
            // Single-valued role: the setter stores one IBaseGroupData, and the getter's explicit
            // reference cast passes a null value through unchanged.
            set { SetMemberValue(RoleParentNode /*ParentNode*/, value); }
        }
        public static IRunTimeRole RoleWhereRootNode
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[5] as IRunTimeRole; }
        }
        public IBaseCatalogData WhereRootNode
        {
            get { return (IBaseCatalogData)GetMemberValue(RoleWhereRootNode /*WhereRootNode*/); }
            // WhereRootNode at index 5 and Catalog at index 10 are separate roles, and these
            // accessors store each one independently.
            set { SetMemberValue(RoleWhereRootNode /*WhereRootNode*/, value); }
        }
        public static IRunTimeRole RoleAllParentNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[6] as IRunTimeRole; }
        }
        public ICoreObjectWrapperCollection<IBaseGroupData> AllParentNodes
        {
            get { return (ICoreObjectWrapperCollection<IBaseGroupData>)GetMemberValue(RoleAllParentNodes /*AllParentNodes*/); }
        }
        public static IRunTimeRole RoleAllChildNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[7] as IRunTimeRole; }
        }
        public ICoreObjectWrapperCollection<IBaseGroupData> AllChildNodes
        {
            get { return (ICoreObjectWrapperCollection<IBaseGroupData>)GetMemberValue(RoleAllChildNodes /*AllChildNodes*/); }
        }
        public ICatalogNodeToCatalogNodeData EnsureRoleAllChildNodes(IBaseGroupData obj)
        {
            // Passes the AllChildNodes role and the partner node to the inherited EnsureByRole.
            // The explicit cast throws InvalidCastException if the result is another type, while
            // null passes through.
            return (ICatalogNodeToCatalogNodeData)EnsureByRole(RoleAllChildNodes, obj);
        }
        public ICatalogNodeToCatalogNodeData GetRoleAllChildNodes(IBaseGroupData obj)
        {
            // Same lookup without the ensure step; the Remove method below treats a null result as
            // no object for this pair.
            return (ICatalogNodeToCatalogNodeData)GetByRole(RoleAllChildNodes, obj);
        }
        public Boolean RemoveRoleAllChildNodes(IBaseGroupData obj)
        {
            // Deletes the object found for obj, not obj itself. If GetByRole yields null, nothing
            // is deleted and false is returned; otherwise that object's PrivateDelete runs and
            // true is returned.
            ICatalogNodeToCatalogNodeData member = (ICatalogNodeToCatalogNodeData)GetByRole(RoleAllChildNodes, obj);
            if (member == null)
            {
                return false;
            }
            ((ICoreObject)member).PrivateDelete();
            return true;
        }
        public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[8] as IRunTimeRole; }
        }
        public ICoreObjectWrapperCollection<ICatalogNodeToCatalogNodeData> CatalogNodeToCatalogNodeData_AllChildNodes
        {
            // Collection of the pairing objects on the AllChildNodes side, at index 8;
            // AllChildNodes at index 7 holds the partner nodes themselves.
            get { return (ICoreObjectWrapperCollection<ICatalogNodeToCatalogNodeData>)GetMemberValue(RoleCatalogNodeToCatalogNodeData_AllChildNodes /*CatalogNodeToCatalogNodeData_AllChildNodes*/); }
        }
        public ICatalogNodeToCatalogNodeData EnsureRoleAllParentNodes(IBaseGroupData obj)
        {
            // Mirror of EnsureRoleAllChildNodes, keyed by the AllParentNodes role at index 6, with
            // the same cast and null rules.
            return (ICatalogNodeToCatalogNodeData)EnsureByRole(RoleAllParentNodes, obj);
        }
        public ICatalogNodeToCatalogNodeData GetRoleAllParentNodes(IBaseGroupData obj)
        {
            return (ICatalogNodeToCatalogNodeData)GetByRole(RoleAllParentNodes, obj);
        }
        public Boolean RemoveRoleAllParentNodes(IBaseGroupData obj)
        {
            // Returns false and deletes nothing when no pairing object exists for obj on the
            // parent side.
            ICatalogNodeToCatalogNodeData member = (ICatalogNodeToCatalogNodeData)GetByRole(RoleAllParentNodes, obj);
            if (member == null)
            {
                return false;
            }
            ((ICoreObject)member).PrivateDelete();
            return true;
        }
        public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[9] as IRunTimeRole; }
        }
        public ICoreObjectWrapperCollection<ICatalogNodeToCatalogNodeData> CatalogNodeToCatalogNodeData_AllParentNodes
        {
            get { return (ICoreObjectWrapperCollection<ICatalogNodeToCatalogNodeData>)GetMemberValue(RoleCatalogNodeToCatalogNodeData_AllParentNodes /*CatalogNodeToCatalogNodeData_AllParentNodes*/); }
        }
        public static IRunTimeRole RoleCatalog
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[10] as IRunTimeRole; }
        }
        public IBaseCatalogData Catalog
        {
            get { return (IBaseCatalogData)GetMemberValue(RoleCatalog /*Catalog*/); }
            set { SetMemberValue(RoleCatalog /*Catalog*/, value); }
        }
        public static IRunTimeRole RoleSerialNumbers
        {
            // Index 11 is the highest member read here, so the classifier must list at least
            // twelve members for this lookup.
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[11] as IRunTimeRole; }
        }
        /// <summary>
        /// Public entry to the inherited PrivateDelete for this node.
        /// </summary>
        public void Delete() { PrivateDelete(); }
    }
}
