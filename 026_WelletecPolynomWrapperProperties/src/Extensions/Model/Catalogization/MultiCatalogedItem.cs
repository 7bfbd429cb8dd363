/*
 * Presents one multi-catalog entry as a model object that sits in a multi-catalog group and also
 * stands in for the element it catalogs. Its stored data holds two references, the cataloged
 * element and the catalog node, and each read passes them through the registry's model factory to
 * get wrapper objects. The whole property-owner surface is forwarded to the cataloged element,
 * while link, location and favorites work go through behavior objects built in the constructor.
 * Name, favorites membership, favorite groups and right tracking are built on first use and then
 * reused. PrepareDelete moves link instances from this entry onto the linked element before the
 * entry goes away.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
  #region Using Directives

  using System;
  using System.Collections.Generic;

  using Welletec.Polynom.Common.Subscriptions;
  using Welletec.Polynom.Engine.Concurrency.Package;
  using Welletec.Polynom.Engine.Core.Interfaces;
  using Welletec.Polynom.Engine.Runtimemodel;
  using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
  using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Exceptions;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
  using Welletec.Polynom.Wrapper.Security;
  using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

  #endregion Using Directives

  /// <summary>
  /// Реализация классификационного признака, хранящего объекты нескольких классификаторов/ссылочных справочников.
  /// </summary>
  public class MultiCatalogedItem : ModelObject
    , IMultiCatalogedItem
  {
    #region Fields
    /// <summary>
    /// Used by the constructor to reach the sub-registries and their factories, and by
    /// GroupPropertyOwner and MultiGroup to turn stored data into model objects.
    /// </summary>
    private readonly IPropertiesModelRegistry _registry;
    /// <summary>
    /// Behaviors built once in the constructor around this instance; location, link and favorites
    /// calls are forwarded to them rather than implemented here.
    /// </summary>
    private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
    private readonly ILinkableBehavior _linkableBehavior;
    private readonly IMembersFactory _membersFactory;
    private readonly IAbleToBeFavoriteBehavior _ableToBeFavoriteBehavior;

    /// <summary>
    /// Each of these members stays null until its property or method is first used; after that the
    /// same member is reused for the object's lifetime.
    /// </summary>
    private IStoredCollectionMember<IFavoritesStructureItem> _ownerFavoritesGroups;
    private ICalculatedMember<string> _nameMember;
    private ICalculatedMember<bool> _isInFavoritesMember;
    /// <summary>
    /// Created on the first CalculateRight call, so the subscription to the element's data is made
    /// only once.
    /// </summary>
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

    #endregion Fields

    /// <summary>
    /// The base constructor runs first, so the behaviors are created around an already initialised
    /// object. The registry must be non-null because its sub-registries are read at once. The
    /// members factory is kept so the Name member can be built later.
    /// </summary>
    public MultiCatalogedItem(IMultiCatalogedItemData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
    {
      _registry = registry;
      _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
      _linkableBehavior = _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkableBehavior(this);
      _membersFactory = _registry.CommonModelRegistry.MembersFactory;
      _ableToBeFavoriteBehavior = _registry.FavoritesPackageRegistry.ModelObjectsFactory.CreateAbleToBeFavtoriteBehavior(this);
    }

    #region IMultiCatalogedItem

    /// <summary>
    /// Static location metadata: a fixed class identifier and the runtime class of the data type,
    /// both readable without an instance.
    /// </summary>
    public static string LocationClassId => "MultiCatalogedItemData";

    public static IRunTimeClass LocationDataRunTimeClass => MultiCatalogedItemData.RunTimeClass();

    public new IMultiCatalogedItemData Data
    {
      // Hides the base Data with the typed interface; the cast throws InvalidCastException if the
      // base holds data of another type.
      get => (IMultiCatalogedItemData)base.Data;
    }

    public IModelCollection<IFavoritesStructureItem> OwnerFavoritesStructureItem
    {
      get
      {
        // Built on first read from the favorites behavior and reused afterwards.
        if (_ownerFavoritesGroups == null)
        {
          _ownerFavoritesGroups = _ableToBeFavoriteBehavior.CreateOwnerFavoritesGroupsMember();
        }
        return _ownerFavoritesGroups.Collection;
      }
    }
    #endregion IMultiCatalogedItem

    #region ILinkable

    /// <summary>
    /// The ILinkable view returns this item's own data, unlike the property-owner Data members
    /// further down, which return the cataloged element's data.
    /// </summary>
    ILinkableData ILinkable.Data => Data;

    /// <summary>
    /// Null when the cataloged element is not an IElement; Links and
    /// LinksIncludingEmptyAndUnordered then fall back to an empty collection.
    /// </summary>
    public IElement LinkedElement => GroupPropertyOwner as IElement;

    public IGroup OwnerGroup => MultiGroup as IGroup;

    /// <summary>
    /// Links stored on this item itself through the link behavior, as opposed to Links, which reads
    /// the linked element's collection.
    /// </summary>
    public IModelCollection<ILink> LinksStored => _linkableBehavior.LinksStored;

    /// <summary>
    /// Without a linked element a new empty collection is built on every read, so anything added to
    /// it is not kept by this item.
    /// </summary>
    public IModelCollection<ILink> Links => LinkedElement?.Links ?? new ModelCollection<ILink>(SubscriptionsManager);

    public IModelCollection<ILink> LinksIncludingEmptyAndUnordered => LinkedElement?.LinksIncludingEmptyAndUnordered ?? new ModelCollection<ILink>(SubscriptionsManager);

    public ILink EnsureRoleLinkDefEnd(ILinkDefinitionEnd obj)
    {
      // Creating a link requires the cataloged element to be linkable and throws otherwise; lookup
      // and removal below do not make this check.
      ThrowIfGroupPropertyOwnerNotLinkable();
      return _linkableBehavior.EnsureRoleLinkDefEnd(obj);
    }

    public ILink GetRoleLinkDefEnd(ILinkDefinitionEnd obj)
    {
      return _linkableBehavior.GetRoleLinkDefEnd(obj);
    }

    public bool RemoveRoleLinkDefEnd(ILinkDefinitionEnd obj)
    {
      return _linkableBehavior.RemoveRoleLinkDefEnd(obj);
    }

    public ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd) => GetRoleLinkDefEnd(linkDefinitionEnd);

    /// <summary>
    /// Finds the instance joining link to this item. It looks up this item's own link for the
    /// opposite end of link's definition and returns null if there is none. Otherwise the
    /// definition end combines the two links into an instance. Example: for a link on end A, this
    /// item's link on A.OtherEnd is looked up.
    /// </summary>
    public ILinkInstance GetLinkInstance(ILink link)
    {
      ILinkDefinitionEnd linkDefinitionEnd = link.LinkDefinitionEnd;
      ILink linkToItem = GetRoleLinkDefEnd(linkDefinitionEnd.OtherEnd);
      if (linkToItem == null)
      {
        return null;
      }
      return linkDefinitionEnd.GetLinkMember(link, linkToItem);
    }

    public ILinkInstance GetLinkInstance(
      ILinkable otherLinkable,
      ILinkDefinitionEnd linkDefinitionEnd)
    {
      // Lookup against a given other linkable is left entirely to the link behavior.
      return _linkableBehavior.GetLinkInstance(otherLinkable, linkDefinitionEnd);
    }

    private void ThrowIfGroupPropertyOwnerNotLinkable()
    {
      // Only EnsureRoleLinkDefEnd calls this, so only link creation is guarded.
      if (!(GroupPropertyOwner is ILinkable))
      {
        throw new CannotLinkMultiCatalogedItemOfNotLinkableEntityException(StringResources.CannotLinkMultiCatalogedItemOfNotLinkableEntityExcetion);
      }
    }
    #endregion ILinkable

    #region IClassificationItem

    /// <summary>
    /// Объект, представляющий собой удалённый вариант объекта из множества объектов классификатора.
    /// </summary>
    public IGroupPropertyOwner GroupPropertyOwner
    {
      // Each read passes the stored element data through the model factory; the cast throws
      // InvalidCastException if the result is not an IGroupPropertyOwner. The setter stores only
      // the given owner's data, and null clears the reference.
      get => (IGroupPropertyOwner)_registry.ModelObjectsFactory.Create(
        Data.MultiCatalogedElement);
      set => Data.MultiCatalogedElement = value?.Data;
    }

    /// <summary>
    /// Группа мультиклассификации, в которой хранится объект.
    /// </summary>
    public IMultiGroup MultiGroup
    {
      // Same scheme as GroupPropertyOwner, over the stored catalog node.
      get => (IMultiGroup)_registry.ModelObjectsFactory.Create(
        Data.MultiCatalogNode);
      set => Data.MultiCatalogNode = value?.Data;
    }

    /// <summary>
    /// Data members change under their stored names; this maps those names to the wrapper property
    /// names, so listeners of GroupPropertyOwner and MultiGroup are notified. Other names only get
    /// the base handling.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
      base.ProcessMemberChangedEvent(memberName);
      switch (memberName)
      {
        case "MultiCatalogedElement":
          OnPropertyChanged("GroupPropertyOwner");
          break;
        case "MultiCatalogNode":
          OnPropertyChanged("MultiGroup");
          break;
      }
    }

    /// <summary>
    /// A new info object wrapping this item is built on each read.
    /// </summary>
    LocationableObjectInfo ILocateableApiObject.LocationableObjectInfo =>
      new MultiCatalogedItemLocationableObjectInfo(this);

    public string GetDefaultLocation()
    {
      return _locateableApiObjectBehavior.GetDefaultLocation();
    }

    public string Name => NameMember.Value;

    /// <summary>
    /// Built on first read: the calculated member computes its value with DeriveName and listens
    /// through the publisher that SubscribeName returns.
    /// </summary>
    private ICalculatedMember<string> NameMember => _nameMember ?? (_nameMember = _membersFactory.CreateCalculatedMember(this, DeriveName, nameof(Name), SubscribeName));

    private string DeriveName()
    {
      // Null when there is no cataloged element or when it cannot carry a changeable name.
      return (GroupPropertyOwner as IAbleToHaveChangeableName)?.Name;
    }

    private IPublisher SubscribeName()
    {
      // Proxies the Name member of the cataloged element current at subscription time, so the
      // calculated name can be told when it changes.
      return new MemberProxy(GroupPropertyOwner, nameof(Name));
    }

    #endregion IClassificationItem

    #region IAbleToBeRecent

    /// <summary>
    /// These explicit interface views all return this item's own data.
    /// </summary>
    IAbleToBeRecentData IAbleToBeRecent.Data => Data;

    #endregion IAbleToBeRecent

    #region IAbleToBeFavorite

    IAbleToBeFavoriteData IAbleToBeFavorite.Data => Data;

    #endregion IAbleToBeFavorite

    #region IClassificationItem

    IClassificationItemData IClassificationItem.Data => Data;

    #endregion IClassificationItem

    public override void SignAllDerived()
    {
      // The base signs its derived members first; reading NameMember then creates the Name member
      // if needed and subscribes it.
      base.SignAllDerived();
      NameMember.SubscribeValue();
    }

    /// <summary>
    /// Before this item is deleted, each link instance that refers to it is moved onto the linked
    /// element's data when there is a linked element, so the links outlive the item. The item's
    /// default location is then added to the element as an extra location. The location must be
    /// read while this item still exists.
    /// </summary>
    public void PrepareDelete()
    {
      IElement linkedElement = LinkedElement;
      if (linkedElement != null)
      {
        foreach (ILink link in LinksStored)
        {
          // For each instance, the end that points at this item is rewritten: DstLink when this
          // item is the destination, SrcLink otherwise, so the instance then points at the
          // element.
          foreach (ILinkInstance li in link.LinkedInstances)
          {
            (li.DestinationLinkableItem == this ? li.Data.DstLink : li.Data.SrcLink)
              .LinkedItem = linkedElement.Data;
          }
        }
      }
      (GroupPropertyOwner as IElement)?.AddExtraLocation(GetDefaultLocation());
    }
    /// <summary>
    /// Identity of this item's own data, not of the cataloged element.
    /// </summary>
    public Guid Id { get => Data.Id; set => Data.Id = value; }

    #region IAbleToBeFavorite

    public bool IsInFavorites
    {
      get
      {
        // Built on first read from the favorites behavior and reused afterwards.
        if (_isInFavoritesMember == null)
        {
          _isInFavoritesMember = _ableToBeFavoriteBehavior.CreateIsInFavoritesMember();
        }
        return _isInFavoritesMember.Value;
      }
    }

    /// <summary>
    /// Whether and how the item moves between favorite groups is decided by the favorites behavior
    /// built for it.
    /// </summary>
    public void MoveTo(IFavoritesStructureItem favoritesStructureItem)
    {
      _ableToBeFavoriteBehavior.MoveTo(favoritesStructureItem);
    }

    public bool CanMoveTo(IFavoritesStructureItem favoritesStructureItem)
    {
      return _ableToBeFavoriteBehavior.CanMoveTo(favoritesStructureItem);
    }

    #endregion IAbleToBeFavorite

    #region IPropertyOwner
    /// <summary>
    /// From here on every property-owner member forwards to GroupPropertyOwner, so property values,
    /// contracts, formulas and protection belong to the cataloged element, not to this entry. Each
    /// call reads GroupPropertyOwner again; an explicit cast throws InvalidCastException when the
    /// element lacks the interface, and a null owner gives NullReferenceException.
    /// </summary>
    ICustomPropertyValueOwnerData IPropertyValueOwner.Data => GroupPropertyOwner.Data;

    public IModelCollection<IDirectPropValue> DirectPropValueData => ((IPropertyValueOwner)GroupPropertyOwner).DirectPropValueData;

    public IModelCollection<IPropertyDefinition> PropDef => ((IPropertyValueOwner)GroupPropertyOwner).PropDef;

    /// <summary>
    /// Change notification is raised on the element, which owns the values.
    /// </summary>
    public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
    {
      ((IPropertyValueOwner)GroupPropertyOwner).OnPropertyValueChanged(oldPropertyValue, newPropertyValue, concept, propDef);
    }

    public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj) => ((IPropertyValueOwner)GroupPropertyOwner).EnsureRolePropDef(obj);

    public IDirectPropValue GetRolePropDef(IPropertyDefinition obj) => ((IPropertyValueOwner)GroupPropertyOwner).GetRolePropDef(obj);

    public bool RemoveRolePropDef(IPropertyDefinition obj) => ((IPropertyValueOwner)GroupPropertyOwner).RemoveRolePropDef(obj);

    public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueProxy proxy)
    {
      return ((IPropertyValueOwner)GroupPropertyOwner).AssignPropertyValue(propertyDefinition, contract, proxy);
    }

    /// <summary>
    /// Both property-ownership Data views return the element's data, so code using these interfaces
    /// sees the element rather than this item.
    /// </summary>
    IPropertyValueOwnerData IPropertyOwner.Data => GroupPropertyOwner.Data;

    /// <summary>
    /// Setting Hash or Prefetched writes the value through to the element.
    /// </summary>
    public int Hash { get => ((IPropertyOwner)GroupPropertyOwner).Hash; set => ((IPropertyOwner)GroupPropertyOwner).Hash = value; }

    public IModelCollection<IContract> AllContracts => ((IPropertyOwner)GroupPropertyOwner).AllContracts;

    public IModelCollection<IContract> RealizedContract => ((IPropertyOwner)GroupPropertyOwner).RealizedContract;

    public IModelCollection<IContract> RealizedContracts => ((IPropertyOwner)GroupPropertyOwner).RealizedContracts;

    public IModelCollection<IConcept> AutoAppointedConcepts => ((IPropertyOwner)GroupPropertyOwner).AutoAppointedConcepts;

    public IModelCollection<IAppointedFormula> AutoAppointedFormulas => ((IPropertyOwner)GroupPropertyOwner).AutoAppointedFormulas;

    public IModelCollection<IContractRealization> ContractRealization => ((IPropertyOwner)GroupPropertyOwner).ContractRealization;

    public IModelCollection<IContractPropertySource> ContractPropertySource => ((IPropertyOwner)GroupPropertyOwner).ContractPropertySource;

    public IModelCollection<IContractPropValue> ContractPropValueData => ((IPropertyOwner)GroupPropertyOwner).ContractPropValueData;

    public IModelCollection<IContractPropertySource> DirectFormulaSource => ((IPropertyOwner)GroupPropertyOwner).DirectFormulaSource;

    public IModelCollection<IConcept> InheritedConcepts => ((IPropertyOwner)GroupPropertyOwner).InheritedConcepts;

    public IModelCollection<IOwnerFormula> OwnerFormulaData => ((IPropertyOwner)GroupPropertyOwner).OwnerFormulaData;

    public IModelCollection<IPropertyImplementation> PropertyImplementationData => ((IPropertyOwner)GroupPropertyOwner).PropertyImplementationData;

    public IModelCollection<IPropertyQualifier> PropertyQualifier => ((IPropertyOwner)GroupPropertyOwner).PropertyQualifier;

    public IModelCollection<IOwnerScope> Scopes => ((IPropertyOwner)GroupPropertyOwner).Scopes;

    /// <summary>
    /// Properties and GetProperties come from the element; GetProperties uses
    /// OwnerPropertiesOptions.Default when no options are passed.
    /// </summary>
    public List<IProperty> Properties => ((IPropertyOwner)GroupPropertyOwner).Properties;

    public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetProperties(options);
    }

    public bool Prefetched { get => ((IPropertyOwner)GroupPropertyOwner).Prefetched; set => ((IPropertyOwner)GroupPropertyOwner).Prefetched = value; }

    public IProperty TileImage => ((IPropertyOwner)GroupPropertyOwner).TileImage;

    /// <summary>
    /// Realizing and derealizing contracts, and the checks for both, are all decided by the
    /// element.
    /// </summary>
    public IContractRealization RealizeContract(IContract contract)
    {
      return ((IPropertyOwner)GroupPropertyOwner).RealizeContract(contract);
    }

    public bool DerealizeContract(IContract contract)
    {
      return ((IPropertyOwner)GroupPropertyOwner).DerealizeContract(contract);
    }

    public bool CanRealizeContract(IContract contract)
    {
      return ((IPropertyOwner)GroupPropertyOwner).CanRealizeContract(contract);
    }

    public bool CanDerealizeContract(IContract contract)
    {
      return ((IPropertyOwner)GroupPropertyOwner).CanDerealizeContract(contract);
    }

    /// <summary>
    /// Role helpers for contracts, property sources, formulas and qualifiers act on the element's
    /// collections.
    /// </summary>
    public IContractRealization EnsureRoleRealizedContract(IContract obj) => ((IPropertyOwner)GroupPropertyOwner).EnsureRoleRealizedContract(obj);

    public IContractRealization GetRoleRealizedContract(IContract obj) => ((IPropertyOwner)GroupPropertyOwner).GetRoleRealizedContract(obj);

    public bool RemoveRoleRealizedContract(IContract obj) => ((IPropertyOwner)GroupPropertyOwner).RemoveRoleRealizedContract(obj);

    public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj) => ((IPropertyOwner)GroupPropertyOwner).EnsureRoleContractPropertySource(obj);

    public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj) => ((IPropertyOwner)GroupPropertyOwner).GetRoleContractPropertySource(obj);

    public bool RemoveRoleContractPropertySource(IContractPropertySource obj) => ((IPropertyOwner)GroupPropertyOwner).RemoveRoleContractPropertySource(obj);

    public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj) => ((IPropertyOwner)GroupPropertyOwner).EnsureRoleDirectFormulaSource(obj);

    public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj) => ((IPropertyOwner)GroupPropertyOwner).GetRoleDirectFormulaSource(obj);

    public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj) => ((IPropertyOwner)GroupPropertyOwner).RemoveRoleDirectFormulaSource(obj);

    public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj) => ((IPropertyOwner)GroupPropertyOwner).EnsureRolePropertyQualifier(obj);

    public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj) => ((IPropertyOwner)GroupPropertyOwner).GetRolePropertyQualifier(obj);

    public bool RemoveRolePropertyQualifier(IPropertyQualifier obj) => ((IPropertyOwner)GroupPropertyOwner).RemoveRolePropertyQualifier(obj);

    /// <summary>
    /// Owner properties are built by the element; ignoreEvents is passed on unchanged.
    /// </summary>
    public IOwnerProperties GetOwnerProperties(bool ignoreEvents)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetOwnerProperties(ignoreEvents);
    }

    public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetOwnerProperties(options, ignoreEvents);
    }

    public IPropertyValue GetPropertyValue(string propDefCode)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetPropertyValue(propDefCode);
    }

    public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetProperty(propDefCode, contract, ignoreEvents);
    }

    public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetProperty(qualifier, ignoreEvents);
    }

    public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetAllSuitableProperties(qualifier, options);
    }

    /// <summary>
    /// Rights for a property come from the element, as do the publishers that signal their change.
    /// </summary>
    public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetRightForPropertyByContractPropertySource(contractPropertySource);
    }

    public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
    {
      return ((IPropertyOwner)GroupPropertyOwner).GetRightByContractPropertySourceChangedEventPublishers(contractPropertySource);
    }

    /// <summary>
    /// Protection is set and read on the element.
    /// </summary>
    public void SetProtection(byte protection)
    {
      ((IPropertyOwner)GroupPropertyOwner).SetProtection(protection);
    }

    public bool TryGetProtection(out byte protection)
    {
      return ((IPropertyOwner)GroupPropertyOwner).TryGetProtection(out protection);
    }

    /// <summary>
    /// A null conceptAppointer is passed on as given.
    /// </summary>
    public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null)
    {
      return ((IPropertyOwner) GroupPropertyOwner).GetAllContracts(conceptAppointer);
    }

    public void ClonePropertyValue(IConceptPropertySource conceptPropertySource)
    {
      ((IPropertyOwner) GroupPropertyOwner).ClonePropertyValue(conceptPropertySource);
    }

    public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier)
    {
      return ((IPropertyOwner) GroupPropertyOwner).GetAssignedPropValue(propertyQualifier);
    }

    /// <summary>
    /// Static assignment acts on the element's property values; the optional contractRealization is
    /// passed on as given, null included.
    /// </summary>
    public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit,
      IContractRealization contractRealization = null)
    {
      ((IPropertyOwner) GroupPropertyOwner).StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);
    }

    public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit)
    {
      return ((IPropertyOwner) GroupPropertyOwner).StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);
    }

    public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
    {
      return ((IPropertyOwner) GroupPropertyOwner).DeleteContractPropValueBy(conceptPropertySource);
    }

    public void ClonePropertyValues(IContract contract)
    {
      ((IPropertyOwner) GroupPropertyOwner).ClonePropertyValues(contract);
    }

    /// <summary>
    /// Static deletion, like assignment, changes the element's values.
    /// </summary>
    public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null)
    {
      ((IPropertyOwner) GroupPropertyOwner).StaticDelete(conceptPropertySource, contractRealization);
    }

    public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
    {
      return ((IPropertyOwner) GroupPropertyOwner).HasOriginImpl(clonedPropertyQualifier);
    }

    public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner,
      IPropertyQualifier clonedPropertyQualifier)
    {
      return ((IPropertyOwner) GroupPropertyOwner).CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);
    }

    public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner)
    {
      ((IPropertyOwner) GroupPropertyOwner).StaticAssignLinked(contractPropertySource, destinationPropertyOwner);
    }

    /// <summary>
    /// Copying uses the element as source.
    /// </summary>
    public void CopyPropertyValues(IPropertyOwner dstOwner)
    {
      ((IPropertyOwner) GroupPropertyOwner).CopyPropertyValues(dstOwner);
    }

    public void AddDynamicProperty(IContractPropertySource contractPropertySource)
    {
      ((IPropertyOwner) GroupPropertyOwner).AddDynamicProperty(contractPropertySource);
    }

    public IContractRealization GetContractRealization(IContract contract)
    {
      return ((IPropertyOwner) GroupPropertyOwner).GetContractRealization(contract);
    }

    public byte GetProtection()
    {
      return ((IPropertyOwner) GroupPropertyOwner).GetProtection();
    }

    public ISet<IContract> GetRealizedContracts()
    {
      return ((IPropertyOwner) GroupPropertyOwner).GetRealizedContracts();
    }

    public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
    {
      ((IPropertyOwner) GroupPropertyOwner).StaticDeleteLinked(conceptPropertySource);
    }

    public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
    {
      return ((IPropertyOwner) GroupPropertyOwner).GetHighIndependentBuiltinConcepts();
    }

    /// <summary>
    /// The element decides whether a contract is realized.
    /// </summary>
    public bool Realizes(IContract contract)
    {
      return ((IPropertyOwner) GroupPropertyOwner).Realizes(contract);
    }

    /// <summary>
    /// Uniqueness of a value is checked against the element.
    /// </summary>
    public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit,
      IContractRealization contractRealization = null)
    {
      return ((IPropertyOwner) GroupPropertyOwner).IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);
    }

    #endregion

    #region IObjectWithCalculatableRight

    /// <summary>
    /// The first call creates the right-change provider and subscribes it to the element's data;
    /// later calls reuse it. The result is the element's Right, or a Right built from (true, true)
    /// when the data or the element is null.
    /// </summary>
    public Right? CalculateRight()
    {
      if (_rightChangedEventProvider == null)
      {
        _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
        _rightChangedEventProvider.SubscribeFor(Data.MultiCatalogedElement);
      }
      return Data?.MultiCatalogedElement?.Right ?? new Right(true, true);
    }

    #endregion
  }

}
