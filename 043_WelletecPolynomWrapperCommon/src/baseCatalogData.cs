/*
 * Exposes a persisted catalog record on top of CoreObject: a name, a Guid id and two collections
 * of group nodes. All of these are read and written through the inherited GetMemberValue and
 * SetMemberValue calls. Each member is named by a runtime descriptor that a static accessor
 * fetches by position from this class's classifier, so every instance property first depends on
 * that static lookup succeeding.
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
namespace Welletec.Polynom.Wrapper.Common
{
    // AbleToHaveNameData
    // AbleToHaveIdData
    // BaseCatalogData
    public abstract class BaseCatalogData : CoreObject, Welletec.Polynom.Wrapper.Common.IBaseCatalogData
    {
        /// <summary>
        /// Protected, so instances come only through derived classes; storage type defaults to
        /// Persistent and state to Init, and all arguments pass unchanged to CoreObject.
        /// </summary>
        protected BaseCatalogData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Init) : base(objectManager, cls, identifier, storageType, state)
        {
        }
        public static IRunTimeClass RunTimeClass()
        {
            // Asks the factory for the classifier of BaseCatalogData itself, not of the derived
            // runtime type; the as-cast yields null when the result is not an IRunTimeClass.
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(BaseCatalogData)) as IRunTimeClass;
        }
        public static IRunTimeAttribute AttributeName
        {
            // Nothing is cached, so every access repeats the factory lookup. The index must match
            // the classifier's member order, which is per class: here Name is 0 and Id is 1,
            // whereas BaseGroupData puts Name at 1. A null classifier makes the AllMembers access
            // throw NullReferenceException.
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[0] as IRunTimeAttribute; }
        }
        public string Name
        {
            get { return (string)GetMemberValue(AttributeName /*Name*/); }
            set { SetMemberValue(AttributeName /*Name*/, value); }
        }
        public static IRunTimeAttribute AttributeId
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[1] as IRunTimeAttribute; }
        }
        public Guid Id
        {
            get { return (Guid)GetMemberValue(AttributeId /*Id*/); }
            set { SetMemberValue(AttributeId /*Id*/, value); }
        }
        public static IRunTimeRole RoleRootNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[2] as IRunTimeRole; }
        }
        public ICoreObjectWrapperCollection<IBaseGroupData> RootNodes
        {
            // Read-only: the collection is whatever object is stored for the RootNodes role, cast
            // to the wrapper collection type, and no setter replaces it.
            get { return (ICoreObjectWrapperCollection<IBaseGroupData>)GetMemberValue(RoleRootNodes /*RootNodes*/); }
        }
        public static IRunTimeRole RoleAllCatalogNodes
        {
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[3] as IRunTimeRole; }
        }
        public ICoreObjectWrapperCollection<IBaseGroupData> AllCatalogNodes
        {
            get { return (ICoreObjectWrapperCollection<IBaseGroupData>)GetMemberValue(RoleAllCatalogNodes /*AllCatalogNodes*/); }
        }
        public static IRunTimeRole RoleSerialNumbers
        {
            // Index 4 is the last member read here, so the classifier must list at least five
            // members for this lookup.
            get { return (RunTimeClass() as IRunTimeClassifier).AllMembers[4] as IRunTimeRole; }
        }
        /// <summary>
        /// Makes the inherited PrivateDelete public for a catalog record.
        /// </summary>
        public void Delete() { PrivateDelete(); }
    }
}
