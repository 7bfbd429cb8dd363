/*
 * Concrete wrapper that adds two role-backed properties to the inherited name, description, id and
 * code attributes. Its statics resolve slots against the classifier registered for this type,
 * while inherited instance properties keep using the base type's accessors. AllUnits holds
 * IMeasureUnitData wrappers and can only be read. BasicUnit is read and written through the same
 * member-value calls.
 */
namespace Welletec.Polynom.Wrapper.Measurements;

using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

public class MeasureEntityData : MeasureElementData, IMeasureEntityData, IMeasureElementData, IAbleToHaveNameData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveDescriptionData, IAbleToHaveIdData
{
    protected MeasureEntityData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// These statics hide the base members of the same names, so code inside this class binds to
    /// them and resolves slots 0 to 3 on this type's classifier.
    /// </summary>
    public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(MeasureEntityData)); }
    public static IRunTimeAttribute AttributeName { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[0]); } }
    public static IRunTimeAttribute AttributeDescription { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[1]); } }
    public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[2]); } }
    public static IRunTimeAttribute AttributeCode { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[3]); } }
    public static IRunTimeRole RoleAllUnits { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[4]); } }
    public static IRunTimeRole RoleBasicUnit { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[5]); } }
    /// <summary>
    /// Slot 6 has a static accessor but no matching instance property.
    /// </summary>
    public static IRunTimeRole RoleMeasurablePropertyDefinition { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[6]); } }
    /// <summary>
    /// Only a getter is offered; the stored value is cast to the collection type and throws
    /// InvalidCastException if it is anything else.
    /// </summary>
    public ICoreObjectWrapperCollection<IMeasureUnitData> AllUnits { get { return (ICoreObjectWrapperCollection<IMeasureUnitData>)GetMemberValue((IRunTimeClassifierMember)(RoleAllUnits)); } }
    /// <summary>
    /// A null stored value reads back as null, because a reference cast lets null through.
    /// </summary>
    public IMeasureUnitData BasicUnit { get { return (IMeasureUnitData)GetMemberValue((IRunTimeClassifierMember)(RoleBasicUnit)); } set { SetMemberValue((IRunTimeClassifierMember)(RoleBasicUnit), value); } }
}
