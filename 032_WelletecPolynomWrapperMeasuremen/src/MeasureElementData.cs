/*
 * Abstract base wrapper over an engine CoreObject that holds Name, Description, Id and Code as
 * runtime-model members. The static accessors find each member by its position in the classifier
 * registered for this type. The instance properties pass those members to the base GetMemberValue
 * and SetMemberValue, so values are stored in the core object rather than in fields.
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

public abstract class MeasureElementData : CoreObject, IMeasureElementData, IAbleToHaveNameData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveDescriptionData, IAbleToHaveIdData
{
    /// <summary>
    /// By default the object is created as persistent and unchanged; every argument is forwarded to
    /// CoreObject as given.
    /// </summary>
    protected MeasureElementData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public void Delete()
    {
        this.PrivateDelete();
    }

    /// <summary>
    /// The classifier is looked up for MeasureElementData itself, so the properties declared here
    /// use these slots even on a subclass instance.
    /// </summary>
    public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(MeasureElementData)); }
    public static IRunTimeAttribute AttributeName { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[0]); } }
    public static IRunTimeAttribute AttributeDescription { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[1]); } }
    public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[2]); } }
    public static IRunTimeAttribute AttributeCode { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[3]); } }
    public String Code { get { return (String)GetMemberValue((IRunTimeClassifierMember)(AttributeCode)); } set { SetMemberValue((IRunTimeClassifierMember)(AttributeCode), value); } }
    public String Name { get { return (String)GetMemberValue((IRunTimeClassifierMember)(AttributeName)); } set { SetMemberValue((IRunTimeClassifierMember)(AttributeName), value); } }
    public String Description { get { return (String)GetMemberValue((IRunTimeClassifierMember)(AttributeDescription)); } set { SetMemberValue((IRunTimeClassifierMember)(AttributeDescription), value); } }
    /// <summary>
    /// Unboxing to Guid throws NullReferenceException if the stored value is null, and
    /// InvalidCastException if it is not a Guid; the string properties return null unchanged.
    /// </summary>
    public Guid Id { get { return (Guid)GetMemberValue((IRunTimeClassifierMember)(AttributeId)); } set { SetMemberValue((IRunTimeClassifierMember)(AttributeId), value); } }
}
