/*
 * Wraps a core object marked IsSingleton that has one role, at position 0 of its runtime class's
 * AllMembers. RoleInstances resolves that role again on every access, and Instances reads it
 * through GetMemberValue as a collection of IReferenceData.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Storage;

[IsSingleton]
public class ReferencesManagerData : CoreObject, IReferencesManagerData
{
    /// <summary>
    /// Protected, so instances are made through the object manager. By default an instance is
    /// persistent and already stored, and all arguments go to CoreObject unchanged.
    /// </summary>
    protected ReferencesManagerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, global::Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = global::Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, global::Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = global::Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Stored) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// The classifier is looked up by this CLR type on each call and is not cached.
    /// </summary>
    public static IRunTimeClass RunTimeClass() => (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(global::Welletec.Polynom.Wrapper.Properties.ReferencesManagerData));
    public static IRunTimeRole RoleInstances => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ReferencesManagerData.RunTimeClass()).AllMembers[0];
    /// <summary>
    /// The cast throws if the member value is not an ICoreObjectWrapperCollection of
    /// IReferenceData.
    /// </summary>
    public ICoreObjectWrapperCollection<IReferenceData> Instances => (ICoreObjectWrapperCollection<IReferenceData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ReferencesManagerData.RoleInstances);
}
