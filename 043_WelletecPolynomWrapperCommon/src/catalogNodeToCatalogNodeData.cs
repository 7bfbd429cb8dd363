/*
 * Represents one pairing of two catalog group nodes as its own persisted CoreObject. One role
 * holds the node on the AllChildNodes side and the other holds the node on the AllParentNodes
 * side. BaseGroupData returns objects of this interface from its Ensure and Get methods and
 * deletes them in its Remove methods.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
namespace Welletec.Polynom.Wrapper.Common
{
    // CatalogNodeToCatalogNodeData
    public class CatalogNodeToCatalogNodeData : CoreObject, Welletec.Polynom.Wrapper.Common.ICatalogNodeToCatalogNodeData
    {
        /// <summary>
        /// Protected, as in the node classes, even though this class is not abstract; defaults are
        /// Persistent storage and Init state.
        /// </summary>
        protected CatalogNodeToCatalogNodeData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Init) : base(objectManager, cls, identifier, storageType, state)
        {
        }
        public static IRunTimeClass RunTimeClass()
        {
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(CatalogNodeToCatalogNodeData)) as IRunTimeClass;
        }
        public static IRunTimeRole RoleAllChildNodes
        {
            // Index 0 is AllChildNodes and index 1 is AllParentNodes in this class's own
            // classifier, unrelated to the indices 7 and 6 that BaseGroupData uses for roles with
            // the same names.
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[0] as IRunTimeRole; }
        }
        public IBaseGroupData AllChildNodes
        {
            get { return (IBaseGroupData)GetMemberValue(RoleAllChildNodes /*AllChildNodes*/); }
            set { SetMemberValue(RoleAllChildNodes /*AllChildNodes*/, value); }
        }
        public static IRunTimeRole RoleAllParentNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[1] as IRunTimeRole; }
        }
        public IBaseGroupData AllParentNodes
        {
            get { return (IBaseGroupData)GetMemberValue(RoleAllParentNodes /*AllParentNodes*/); }
            set { SetMemberValue(RoleAllParentNodes /*AllParentNodes*/, value); }
        }
        /// <summary>
        /// Deleting here calls the same PrivateDelete that BaseGroupData's Remove methods call on a
        /// found pairing object.
        /// </summary>
        public void Delete() { PrivateDelete(); }
    }
}
