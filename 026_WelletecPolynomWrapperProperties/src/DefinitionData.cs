/*
 * Base wrapper for definition objects from the runtime model, built on the generic core object.
 * Static accessors resolve the classifier for this type and pick attributes and roles by their
 * position in AllMembers. The typed properties and role helpers pass those descriptors to the core
 * object's member and role calls. The model's member order and these indices must therefore stay
 * in step.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

public abstract class DefinitionData : CoreObject, IDefinitionData
{
    protected DefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier,
        CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
        Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Real)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// Delegates removal to the core object's own delete routine and makes it public.
    /// </summary>
    public void Delete()
    {
        PrivateDelete();
    }

    #region RunTimeModel

    //Класс
    public static IRunTimeClass RunTimeClass()
    {
        // Resolved on every access. Derived wrappers hide this with their own classifier, while
        // this class's instance properties stay bound to this one.
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DefinitionData));
    }

    //Атрибут
    public static IRunTimeAttribute AttributeId
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    //Атрибут
    public static IRunTimeAttribute AttributeAbsoluteCode
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
    }

    //Роль
    public static IRunTimeRole RolePersistentSubscribers
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
    }

    //Роль
    public static IRunTimeRole RolePersistentSubscriptionData
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
    }

    //Атрибут
    public static IRunTimeAttribute AttributeDescription
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
    }

    //Роль
    public static IRunTimeRole RoleStringAttributes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
    }

    #endregion RunTimeModel

    #region Свойства

    public string Description
    {
        // A null member value passes through the string cast as null.
        get { return (string)GetMemberValue(AttributeDescription); }
        set { SetMemberValue(AttributeDescription, value); }
    }

    //Id
    public Guid Id
    {
        // Unboxing to Guid throws NullReferenceException if the stored value is null, so a read
        // fails instead of returning Guid.Empty.
        get { return (Guid)GetMemberValue(AttributeId); }
        set { SetMemberValue(AttributeId, value); }
    }

    //AbsoluteCode
    public string AbsoluteCode
    {
        get { return (string)GetMemberValue(AttributeAbsoluteCode); }
        set { SetMemberValue(AttributeAbsoluteCode, value); }
    }

    #endregion Свойства

    #region Роли для навигации

    //PersistentSubscribers
    public ICoreObjectWrapperCollection<IPersistentSubscriberData> PersistentSubscribers
    {
        get
        {
            return (ICoreObjectWrapperCollection<IPersistentSubscriberData>)GetMemberValue(
                RolePersistentSubscribers);
        }
    }

    public IPersistentSubscriptionData EnsureRolePersistentSubscribers(IPersistentSubscriberData obj)
    {
        // Returns the subscription object tied to the subscriber through the subscribers role,
        // cast to the subscription interface.
        return (IPersistentSubscriptionData)EnsureByRole(RolePersistentSubscribers, obj);
    }

    public IPersistentSubscriptionData GetRolePersistentSubscribers(IPersistentSubscriberData obj)
    {
        return (IPersistentSubscriptionData)GetByRole(RolePersistentSubscribers, obj);
    }

    public bool RemoveRolePersistentSubscribers(IPersistentSubscriberData obj)
    {
        var rData = (IPersistentSubscriptionData)GetByRole(RolePersistentSubscribers, obj);
        // With no subscription for this subscriber, nothing is deleted and the caller gets false.
        if (rData == null)
            return false;
        // Only the subscription object is deleted; the subscriber itself stays in place.
        rData.PrivateDelete();
        return true;
    }

    //PersistentSubscriptionData
    public ICoreObjectWrapperCollection<IPersistentSubscriptionData> PersistentSubscriptionData
    {
        get
        {
            return (ICoreObjectWrapperCollection<IPersistentSubscriptionData>)GetMemberValue(
                RolePersistentSubscriptionData);
        }
    }

    //StringAttributes
    public ICoreObjectWrapperCollection<IStringAttributeData> StringAttributes
    {
        get
        {
            // Like the other collections, this property has only a getter. Items change through
            // the returned collection or the role helpers.
            return (ICoreObjectWrapperCollection<IStringAttributeData>)GetMemberValue(RoleStringAttributes);
        }
    }

    #endregion Роли для навигации
}
