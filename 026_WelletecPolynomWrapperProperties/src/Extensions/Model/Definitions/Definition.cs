/*
 * Wraps definition data as a model object. Identity, absolute code, description and subscription
 * collections are forwarded to the underlying data. Publishing, location and string attributes are
 * delegated to behavior objects that the registry's factory builds in the constructor. Code is a
 * lazily created calculated member: subclasses supply its derivation and reverse derivation, and
 * SignAllDerived sets up its value subscription. Setting AbsoluteCode through the wrapper updates
 * a concept hash and raises a persistent event, while ProcessMemberChangedEvent turns data-level
 * changes into property notifications.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

using System;
using System.Collections.Generic;
using System.Text;
using Common;
using Common.Extensions.Model;
using Common.Extensions.Model.BOSimpleProvider;
using Common.Extensions.Model.Codification;
using Common.Extensions.Model.Members;
using Welletec.Polynom.Common.Hashes;
using Common.Extensions.Model.PersistentSubscriptions;
using Common.Extensions.Model.Presentation;
using Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Common.Subscriptions;
using Concepts;

/// <summary>
/// Представляет собой базовый класс для концепций и определений провайдера View.
/// </summary>
public abstract class Definition : ModelObject, IDefinition
{
    protected Definition(IDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        // Registry must be assigned first, because the following lines reach their factories
        // through it.
        Registry = registry;
        CollectionWrappersFactory = Registry.CommonModelRegistry.MembersFactory;
        PublisherBehavior = Registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentPublisherBehavior(this);
        _locateableApiObjectBehavior = Registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
        StringAttributeOwnerBehavior = Registry.CommonModelRegistry.ModelObjectsFactory.CreateStringAttributeOwnerBehavior(this);
    }

    /// <summary>
    /// Удаление объекта.
    /// </summary>
    public void Delete()
    {
        // Deletion is done entirely by the data object; the wrapper keeps no state of its own to
        // clear.
        Data.PrivateDelete();
    }

    public new IDefinitionData Data => (IDefinitionData) base.Data;

    /// <summary>
    /// Полный путь к объекту.
    /// </summary>
    public string AbsoluteCode
    {
        get { return Data.AbsoluteCode; }
        set
        {
            // Both the old and the new value are read from the data rather than taken from value,
            // so the comparison reflects what is actually stored. Setting the same code again
            // therefore skips the hash update and the persistent event.
            var prevVal = AbsoluteCode;
            Data.AbsoluteCode = value;

            var newValue = AbsoluteCode;
            if (prevVal != newValue)
                AfterSetValueAbsoluteCode(newValue);
        }
    }

    private ICalculatedMember<string> _codeMember;
    /// <summary>
    /// Created on first access through Code or SignAllDerived. It derives through DeriveCode,
    /// writes back through ReverseDeriveCode and takes SubscribeCode as its subscription source.
    /// </summary>
    private ICalculatedMember<string> CodeMember =>
        _codeMember ?? (_codeMember = MembersFactory.CreateCalculatedMember(this,
            DeriveCode, "Code", SubscribeCode, ReverseDeriveCode));

    /// <summary>
    /// Код объекта.
    /// </summary>
    public string Code
    {
        get { return CodeMember.Value; }
        set { CodeMember.Value = value; }
    }

    public string Description
    {
        get { return Data.Description; }
        // Incoming text is converted to RTF before storage, so the getter returns the RTF form
        // rather than the plain text that was assigned.
        set { Data.Description = Welletec.Polynom.Common.RtfValueTools.ToRtf(value); }
    }

    IPersistentPublisherData IPersistentPublisher.Data => Data;

    /// <summary>
    /// The collection wrapper is held in a weak-reference field passed by ref to the factory, which
    /// ensures the member over the data's subscriber collection.
    /// </summary>
    public IModelCollection<IPersistentSubscriber> PersistentSubscribers => CollectionWrappersFactory.EnsureStoredCollectionMember(ref _persistentSubscribersMember, Data.PersistentSubscribers, this).Collection;


    public IPersistentSubscription EnsureRolePersistentSubscribers(IPersistentSubscriber obj)
    {
        // obj?.Data passes null through when no subscriber is given; the data object decides what
        // that yields.
        return Registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentSubscription(Data.EnsureRolePersistentSubscribers(obj?.Data));
    }

    public IPersistentSubscription GetRolePersistentSubscribers(IPersistentSubscriber obj)
    {
        return Registry.CommonModelRegistry.ModelObjectsFactory.CreatePersistentSubscription(Data.GetRolePersistentSubscribers(obj?.Data));
    }

    public bool RemoveRolePersistentSubscribers(IPersistentSubscriber obj)
    {
        return Data.RemoveRolePersistentSubscribers(obj?.Data);
    }

    public IModelCollection<IStringAttribute> StringAttributes => StringAttributeOwnerBehavior.StringAttributes;

    /// <summary>
    /// Weak references let these wrappers be garbage collected when nothing else holds them, so the
    /// factory call above may have to recreate them.
    /// </summary>
    private WeakReference<IStoredCollectionMember<IPersistentSubscriber>> _persistentSubscribersMember;

    private WeakReference<IStoredCollectionMember<IPersistentSubscription>> _persistentSubscriptionDataMember;

    /// <summary>
    /// PersistentSubscription объектного представления.
    /// </summary>
    public IModelCollection<IPersistentSubscription> PersistentSubscriptionData => CollectionWrappersFactory.EnsureStoredCollectionMember(ref _persistentSubscriptionDataMember, Data.PersistentSubscriptionData, this).Collection;


    public void AddStringAttribute(IStringAttribute attribute)
    {
        StringAttributeOwnerBehavior.AddStringAttribute(attribute);
    }

    IStringAttributeOwnerData IStringAttributeOwner.Data => Data;

    LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo => new DefinitionLocationableObjectInfo(this);

    public string GetDefaultLocation()
    {
        return _locateableApiObjectBehavior.GetDefaultLocation();
    }

    protected readonly IMembersFactory CollectionWrappersFactory;
    protected readonly IPersistentPublisherBehavior PublisherBehavior;
    protected readonly IPropertiesModelRegistry Registry;
    protected readonly IStringAttributeOwnerBehavior StringAttributeOwnerBehavior;
    protected IMembersFactory MembersFactory => Registry.CommonModelRegistry.MembersFactory;

    private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

    private IPublisher SubscribeCode()
    {
        // The string attribute collection is the publisher that the calculated Code member
        // subscribes to.
        return StringAttributes;
    }

    private void AfterSetValueAbsoluteCode(string value)
    {
        if (this is IConcept concept)
            concept.AbsCodeHash = Fnv1A.ComputeHash32(value != null ? Encoding.UTF8.GetBytes(value) : null);

        // Raised after the hash is set, so persistent listeners see the concept's updated hash.
        PublisherBehavior.RaisePersistentEvent(new PersistentPropertyChangedEventArgs(nameof(AbsoluteCode)));
    }

    /// <summary>
    /// The base derivation is unsupported; a subclass that uses Code must override both this and
    /// ReverseDeriveCode.
    /// </summary>
    protected virtual string DeriveCode()
    {
        throw new NotSupportedException();
    }

    protected virtual bool ReverseDeriveCode(string value)
    {
        throw new NotSupportedException();
    }

    public override void SignAllDerived()
    {
        base.SignAllDerived();
        // Runs after the base class signs its members; accessing CodeMember creates the calculated
        // member if it does not exist yet.
        CodeMember.SubscribeValue();
    }

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        switch (memberName)
        {
            // Maps data member names to wrapper property names; any other name reaches only the
            // base handler.
            case nameof(Data.AbsoluteCode):
                OnPropertyChanged(nameof(AbsoluteCode));
                break;
            case nameof(Data.Description):
                OnPropertyChanged(nameof(Description));
                break;
        }
    }

    public abstract IEnumerable<ICodeableApiObject> Siblings { get; }

    public abstract string Name { get; set; }

    /// <summary>
    /// Id goes straight through to the data object; no property change is raised from this wrapper.
    /// </summary>
    public Guid Id { get => Data.Id; set => Data.Id = value; }
}
