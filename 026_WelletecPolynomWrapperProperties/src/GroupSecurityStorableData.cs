using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <sealed-class-generator>false</sealed-class-generator>
    public class GroupSecurityStorableData : global::Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, global::Welletec.Polynom.Wrapper.Properties.IGroupSecurityStorableData
    {
        // Model member names, for rules set by member name.
        public const string SecuritableCatalogNodeRTEName = "SecuritableCatalogNode";

        /// <summary>
        /// Initializes a new instance of the Welletec.Polynom.Wrapper.Properties.GroupSecurityStorableData class.
        /// </summary>
        /// <param name="objectManager">Object manager.</param>
        /// <param name="cls">Runtime model description of the created object.</param>
        /// <param name="identifier">Base object identifier.</param>
        /// <param name="storageType">Storage type.</param>
        /// <param name="state">Lifecycle state.</param>
        protected GroupSecurityStorableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.NotLoaded) :
            base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Deletes the object
        /// </summary>
        public void Delete()
        {
            // Deletion goes entirely through the base object's path.
            PrivateDelete();
        }

        /// <summary>
        /// Property defining the object role model
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // Positions in this class are SecurityConcept 0, StructureConceptSecurityData 1,
            // Rights 2, SecuritableCatalogNode 3. The Ensure, Get and Remove methods all key on
            // position 0.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GroupSecurityStorableData));
        }

        /// <summary>
        /// All object member properties
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurityConcept => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[0];

        /// <summary>
        /// Безопасность конструкций и понятий
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureConceptSecurityData => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[1];

        /// <summary>
        /// Множество прав на доступ к защищенному объекту
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRights => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];

        /// <summary>
        /// Справочник понятий или операций, задающий разделение ответственности за доступ для объектов
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecuritableCatalogNode => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];

        /// <summary>
        /// Множество прав на доступ к защищенному объекту
        /// </summary>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IStructureRightData> Rights
        {
            // Read-only: rights are changed through the returned collection, which is never
            // replaced.
            get { return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IStructureRightData>)GetMemberValue(RoleRights);}
        }

        /// <summary>
        /// Справочник понятий или операций, задающий разделение ответственности за доступ для объектов
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IGroupWithSecurityData SecuritableCatalogNode
        {
            // Reference cast: null passes through, and only a value of another type throws.
            get { return (Welletec.Polynom.Wrapper.Properties.IGroupWithSecurityData)GetMemberValue(RoleSecuritableCatalogNode);}
            set { SetMemberValue(RoleSecuritableCatalogNode, value);}
        }

        /// <summary>
        /// Безопасность конструкций и понятий
        /// </summary>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IConceptData> SecurityConcept
        {
            // This collection holds the concepts themselves. The per-concept entry objects come
            // from the methods below or from StructureConceptSecurityData.
            get { return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleSecurityConcept);}
        }

        /// <summary>
        /// Безопасность конструкций и понятий
        /// </summary>
        public  IStructureConceptSecurityData  EnsureRoleSecurityConcept(IConceptData obj)
        {
            // obj is cast to ICoreObject first, so an IConceptData that is not a core object
            // throws InvalidCastException before the role is touched. The result must implement
            // IStructureConceptSecurityData, or the outer cast throws.
            return (IStructureConceptSecurityData)EnsureByRole(RoleSecurityConcept, (ICoreObject)obj );
        }

        /// <summary>
        /// Безопасность конструкций и понятий
        /// </summary>
        public  IStructureConceptSecurityData  GetRoleSecurityConcept(IConceptData obj)
        {
            // May return null; RemoveRoleSecurityConcept relies on that to mean "this concept has
            // no entry".
            return (IStructureConceptSecurityData)GetByRole(RoleSecurityConcept, (ICoreObject)obj);
        }

        /// <summary>
        /// Безопасность конструкций и понятий
        /// </summary>
        public  bool RemoveRoleSecurityConcept(IConceptData obj)
        {
            // GetByRole is used here, so only an entry that already exists is ever deleted.
            var forRemove = (IStructureConceptSecurityData)GetByRole(RoleSecurityConcept, (ICoreObject) obj);
            // No entry for this concept, including a repeated removal: report false and change
            // nothing.
            if (forRemove == null){
                return false;
            }
            ((ICoreObject)forRemove).PrivateDelete();
            // Only the entry object was deleted. The concept passed in is left as it was.
            return true;
        }

        /// <summary>
        /// Безопасность конструкций и понятий
        /// </summary>
        public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IStructureConceptSecurityData> StructureConceptSecurityData
        {
            // Read-only view of the per-concept entries that the Ensure and Remove methods add to
            // and delete from.
            get { return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<IStructureConceptSecurityData>)GetMemberValue(RoleStructureConceptSecurityData);}
        }
    }
}
