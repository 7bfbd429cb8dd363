/*
 * Wraps a stored viewpoint record (IViewpointData) as a model object, and hands most property,
 * contract, serial-number, unique-id, location and favorites work to behavior objects that the
 * constructor builds from the registry. Name and Description flow both ways. Their setters write
 * the data and then push a changed value into the matching conceptual property.
 * OnPropertyValueChanged writes a built-in property's new value straight back into the data.
 * Several collections are calculated members: a Derive method computes their content from
 * OwnerGroup and the linked elements, and a Subscribe method returns the publishers they depend
 * on. Serial-number scopes and rights both come from the current owner group. CompleteCreate has
 * to run once after creation to assign serial numbers and the unique id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.Table;
using Welletec.Polynom.Common.ComponentConstructor;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Locations;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

public class Viewpoint : ModelObject, IViewpoint, ISerialNumberOwner, IAbleToBeFavorite, IAbleToBeRecent, ILocateableApiObject,
  IInNeedToCompleteCreate
{
  private readonly IAbleToHaveUniqueIdBehavior _ableToHaveUniqueIdBehavior;
  private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
  private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;
  private readonly IPropertiesModelRegistry _registry;
  private readonly ISerialNumberOwnerBehavior _serialNumberOwnerBehavior;
  /// <summary>
  /// Slot passed by ref to the members factory, which fills it on first access of ElementsStored; a
  /// weak reference does not keep the member alive by itself.
  /// </summary>
  private WeakReference<IStoredCollectionMember<IElement>>? _elementsStored;
  /// <summary>
  /// Created once, on the first CalculateRight; each later CalculateRight only replaces its
  /// publishers.
  /// </summary>
  private MemberEventHandler? _subscriber;
  private WeakReference<IStoredCollectionMember<IViewpointItem>>? _viewpointItemDataMember;
  private readonly IAbleToBeFavoriteBehavior _ableToBeFavoriteBehavior;
  /// <summary>
  /// Held strongly and created on the first read of OwnerFavoritesStructureItem, then reused.
  /// </summary>
  private IStoredCollectionMember<IFavoritesStructureItem>? _ownerFavoritesGroupsMember;
  private WeakReference<ICalculatedCollectionMember<IConcept>>? _autoAppointedConceptsMember;
  private WeakReference<ICalculatedCollectionMember<IAppointedFormula>>? _autoAppointedFormulasMember;
  /// <summary>
  /// Created on the first read of ElementSecurity and reused afterwards.
  /// </summary>
  private IElementSecurity? _elementSecurity;
  private WeakReference<ICalculatedCollectionMember<IElement>>? _elementsMember;
  private WeakReference<ICalculatedCollectionMember<IOwnerScope>>? _scopesMember;
  /// <summary>
  /// Created on the first read of IsInFavorites and reused afterwards.
  /// </summary>
  private ICalculatedMember<bool>? _isInFavoritesMember;

  /// <summary>
  /// The registry is stored before the behaviors are built because each factory is reached through
  /// it; every behavior receives this instance as its owner.
  /// </summary>
  public Viewpoint(IViewpointData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
    : base(data, subscriptionsManager, registry)
  {
    _registry = registry;
    _propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
    _serialNumberOwnerBehavior = _registry.SerialNumbersPackageRegistry.ModelObjectsFactory.CreateSerialNumberOwnerBehavior(this);
    _ableToHaveUniqueIdBehavior = _registry.ClassIdsPackageRegistry.ModelObjectsFactory.CreateAbleToHaveUniqueIdBehavior(this, _registry.ClassIdsPackageRegistry);
    _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
    _ableToBeFavoriteBehavior = _registry.FavoritesPackageRegistry.ModelObjectsFactory.CreateAbleToBeFavtoriteBehavior(this);
  }

  /// <summary>
  /// Names the data class that location lookups use for viewpoints; LocationDataRunTimeClass gives
  /// the matching runtime class.
  /// </summary>
  public static string LocationClassId => "ViewpointData";

  public static IRunTimeClass LocationDataRunTimeClass => ViewpointData.RunTimeClass();

  private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

  IAbleToBeFavoriteData IAbleToBeFavorite.Data => Data;

  public IModelCollection<IFavoritesStructureItem> OwnerFavoritesStructureItem
  {
    get
    {
      if (_ownerFavoritesGroupsMember == null)
      {
        _ownerFavoritesGroupsMember = _ableToBeFavoriteBehavior.CreateOwnerFavoritesGroupsMember();
      }

      return _ownerFavoritesGroupsMember.Collection;
    }
  }

  /// <summary>
  /// Each access asks the factory again for the name property under the viewpoint concept; nothing
  /// is cached on this object.
  /// </summary>
  private IConceptualProperty NameProperty => CreateViewpointConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.NamePropDef);

  private IConceptualProperty DescriptionProperty => CreateViewpointConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef);

  public new IViewpointData Data => (IViewpointData)base.Data;

  public string? Name
  {
    get => Data.Name;
    // The stored value is read back after writing, and the property is updated only when it
    // differs from the old one. For example, setting "A" while Name is already "A" makes no Assign
    // call.
    set
    {
      string? oldValue = Name;
      SetNameDirectly(value);
      string? newValue = Name;
      if (oldValue != newValue)
      {
        NameProperty.Assign(new StringPropertyValueProxy(newValue, _registry.CommonModelRegistry));
      }
    }
  }

  IPropertyValueOwnerData IPropertyOwner.Data => Data;

  public int Hash
  {
    get => _propertyValueOwnerBehavior.Hash;
    set => _propertyValueOwnerBehavior.Hash = value;
  }

  public string? UniqueId
  {
    get => Data.UniqueId;
    // The incoming value goes through BeforeSetValueUniqueId, which may change what is actually
    // stored. AfterSetValueUniqueId runs only when the stored value really changed.
    set
    {
      string? oldValue = UniqueId;
      Data.UniqueId = _ableToHaveUniqueIdBehavior.BeforeSetValueUniqueId(value);
      string? newValue = UniqueId;
      if (oldValue != newValue)
      {
        _ableToHaveUniqueIdBehavior.AfterSetValueUniqueId(newValue);
      }
    }
  }

  public string? Description
  {
    get => Data.Description;
    // Same pattern as Name, but the value reaches the property system as RTF through an
    // RtfPropertyValueProxy.
    set
    {
      string? oldValue = Description;
      SetDescriptionDirectly(value);
      string? newValue = Description;
      if (oldValue != newValue)
      {
        DescriptionProperty.Assign(new RtfPropertyValueProxy(newValue, _registry.CommonModelRegistry));
      }
    }
  }
  public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;

  public IModelCollection<IContract> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;

  public IContractRealization? EnsureRoleRealizedContract(IContract? obj)
  {
    return _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);
  }

  public IContractRealization? GetRoleRealizedContract(IContract? obj)
  {
    return _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);
  }


  public bool RemoveRoleRealizedContract(IContract? obj)
  {
    return _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);
  }
  public IModelCollection<IContract> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;

  /// <summary>
  /// The members factory builds this from DeriveAutoAppointedConcepts, and
  /// SubscribeAutoAppointedConcepts supplies the publisher for it.
  /// </summary>
  public IModelCollection<IConcept> AutoAppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts,
                                                                                                             SubscribeAutoAppointedConcepts, nameof(AutoAppointedConcepts)).Collection;

  public IModelCollection<IAppointedFormula> AutoAppointedFormulas => MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedFormulasMember, this,
                                                                                                                      DeriveAutoAppointedFormulas, SubscribeAutoAppointedFormulas, nameof(AutoAppointedFormulas)).Collection;
  /// <summary>
  /// Raw view over Data.Elements with every linked element and no filtering or sorting; Elements is
  /// the filtered, sorted view of the same links.
  /// </summary>
  public IModelCollection<IElement> ElementsStored => MembersFactory.EnsureStoredCollectionMember<IElementData, IElement>(ref _elementsStored, Data.Elements, this, nameof(ElementsStored)).Collection;

  /// <summary>
  /// Ensures the link record in the data and wraps the result as a viewpoint item; a null element
  /// passes null data through.
  /// </summary>
  public IViewpointItem? EnsureRoleClassificationItem(IElement? obj)
  {
    return _registry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpointItem(Data.EnsureRoleElements(obj?.Data));
  }

  public IViewpointItem? GetRoleClassificationItem(IElement? obj)
  {
    return _registry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpointItem(Data.GetRoleElements(obj?.Data));
  }

  /// <summary>
  /// Removes the link record only; unlike UnlinkViewpointFromClassificationItem, it registers
  /// nothing as auto-modified.
  /// </summary>
  public bool RemoveRoleClassificationItem(IElement? obj)
  {
    return Data.RemoveRoleElements(obj?.Data);
  }

  public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;
  public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;

  public IContractPropValue? EnsureRoleContractPropertySource(IContractPropertySource? obj)
  {
    return _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);
  }

  public IContractPropValue? GetRoleContractPropertySource(IContractPropertySource? obj)
  {
    return _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);
  }


  public bool RemoveRoleContractPropertySource(IContractPropertySource? obj)
  {
    return _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);
  }
  public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;

  public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;

  public IOwnerFormula? EnsureRoleDirectFormulaSource(IContractPropertySource? obj)
  {
    return _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);
  }

  public IOwnerFormula? GetRoleDirectFormulaSource(IContractPropertySource? obj)
  {
    return _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);
  }

  public bool RemoveRoleDirectFormulaSource(IContractPropertySource? obj)
  {
    return _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);
  }
  public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

  /// <summary>
  /// Lazily created on the first read, using the null-coalescing assignment pattern.
  /// </summary>
  public IElementSecurity ElementSecurity => _elementSecurity ?? (_elementSecurity = _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateElementSecurity(this));

  public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;

  /// <summary>
  /// Filtered and name-sorted view of ElementsStored; see DeriveElements and SubscribeElements.
  /// </summary>
  public IModelCollection<IElement> Elements => MembersFactory.EnsureCalculatedCollectionMember(ref _elementsMember, this, DeriveElements,
                                                                                                SubscribeElements, nameof(Elements)).Collection;
  public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;

  public IViewpointGroup? OwnerGroup
  {
    // Each get wraps the current Data.OwnerNode anew through the factory. Setting null clears the
    // owner node.
    get => _registry.ViewpointPackageRegistry.ModelObjectsFactory.CreateViewpointCatalogNode(Data.OwnerNode);
    set => Data.OwnerNode = value?.Data;
  }
  public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;

  public IDirectPropValue? EnsureRolePropDef(IPropertyDefinition? obj)
  {
    return _propertyValueOwnerBehavior.EnsureRolePropDef(obj);
  }

  public IDirectPropValue? GetRolePropDef(IPropertyDefinition? obj)
  {
    return _propertyValueOwnerBehavior.GetRolePropDef(obj);
  }


  public bool RemoveRolePropDef(IPropertyDefinition? obj)
  {
    return _propertyValueOwnerBehavior.RemoveRolePropDef(obj);
  }

  public IPropertyValue? AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract? contract, IPropertyValueProxy proxy)
  {
    return _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);
  }
  public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;

  public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;

  public IPropertyImplementation? EnsureRolePropertyQualifier(IPropertyQualifier? obj)
  {
    return _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);
  }

  public IPropertyImplementation? GetRolePropertyQualifier(IPropertyQualifier? obj)
  {
    return _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);
  }


  public bool RemoveRolePropertyQualifier(IPropertyQualifier? obj)
  {
    return _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);
  }

  public IOwnerProperties GetOwnerProperties(bool ignoreEvents = true)
  {
    return _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);
  }

  public IPropertyValue? GetPropertyValue(string propDefCode)
  {
    return _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);
  }

  public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents = true)
  {
    return _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);
  }

  public IProperty? GetProperty(string propDefCode, IContract? contract, bool ignoreEvents = true)
  {
    return _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);
  }

  public IProperty? GetProperty(IPropertyQualifier qualifier, bool ignoreEvents = true)
  {
    return _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);
  }

  public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
  {
    return _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);
  }
  public IModelCollection<IOwnerScope> Scopes => MembersFactory.EnsureCalculatedCollectionMember(ref _scopesMember, this, DeriveScopes, SubscribeScopes,
                                                                                                 nameof(Scopes)).Collection;

  public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;

  ISerialNumberOwnerData ISerialNumberOwner.Data => Data;

  public ISerialNumbers? SerialNumbers
  {
    // Each get wraps Data.SerialNumbers anew through the factory; setting null clears the stored
    // reference.
    get => _registry.SerialNumbersPackageRegistry.ModelObjectsFactory.CreateSerialNumbers(Data.SerialNumbers);
    set => Data.SerialNumbers = value?.Data;
  }
  public IModelCollection<IViewpointItem> ViewpointItemData => MembersFactory.EnsureStoredCollectionMember<IViewpointItemData, IViewpointItem>(ref _viewpointItemDataMember, Data.ViewpointItemData,
                                                                                                                                             this, nameof(ViewpointItemData)).Collection;

  /// <summary>
  /// These three "AssignedConcept" members forward to the data's ContractRealization notification
  /// methods.
  /// </summary>
  public void DisableNotificationsAssignedConcept()
  {
    Data.DisableNotificationsContractRealization();
  }

  public void EnableNotificationsAssignedConcept()
  {
    Data.EnableNotificationsContractRealization();
  }

  public void EmitEventAssignedConceptReset()
  {
    Data.EmitEventContractRealizationReset();
  }

  /// <summary>
  /// Meant to run once after the object is created. It creates the serial-number record for this
  /// viewpoint and then recalculates the unique id.
  /// </summary>
  public void CompleteCreate()
  {
    SerialNumbers = _registry.SerialNumbersPackageRegistry.CreateSerialNumbers(this);
    RecalculateUniqueId();
  }

  /// <summary>
  /// Unlinks every stored element through UnlinkViewpointFromClassificationItem, so each element
  /// and this viewpoint are registered as auto-modified.
  /// </summary>
  public void PrepareDelete()
  {
    foreach (IElement element in ElementsStored)
    {
      UnlinkViewpointFromClassificationItem(element);
    }
  }

  /// <summary>
  /// Viewpoints have no tile image; this always returns null.
  /// </summary>
  public IProperty? TileImage
  {
    get { return null; }
  }

  public IContractRealization? RealizeContract(IContract? contract)
  {
    return _propertyValueOwnerBehavior.RealizeContract(contract);
  }

  public bool CanRealizeContract(IContract? contract)
  {
    return _propertyValueOwnerBehavior.CanRealizeContract(contract);
  }

  public bool CanDerealizeContract(IContract? contract)
  {
    return _propertyValueOwnerBehavior.CanDerealizeContract(contract);
  }

  ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

  /// <summary>
  /// Keeps the Name and Description data fields in step with their properties, but only for
  /// concepts in the viewpoint's built-in list. The data is written through the Direct setters, so
  /// the value is not assigned back to the property again. A null new value stores null. Whatever
  /// the concept or definition, this viewpoint is always registered as auto-modified.
  /// </summary>
  public void OnPropertyValueChanged(IPropertyValue? oldPropertyValue, IPropertyValue? newPropertyValue, IContract? concept, IPropertyDefinition? propDef)
  {
    if (BuiltInConcepts().Contains(concept))
    {
      if (propDef == _registry.PropertyDefinitionsPackageRegistry.NamePropDef)
      {
        SetNameDirectly(((IStringPropertyValue?)newPropertyValue)?.Value);
      }
      else if (propDef == _registry.PropertyDefinitionsPackageRegistry.DescriptionPropDef)
      {
        SetDescriptionDirectly(((IRtfPropertyValue?)newPropertyValue)?.Value);
      }
    }

    this._registry.RegisterAutoModifiedObject(this);
  }

  public bool DerealizeContract(IContract? contract)
  {
    return _propertyValueOwnerBehavior.DerealizeContract(contract);
  }

  public void LinkViewpointToClassificationItem(IElement? element)
  {
    // An existing link makes this a no-op, so calling it twice neither duplicates the link nor
    // registers anything again.
    if (GetRoleClassificationItem(element) != null)
    {
      return;
    }

    // After a new link both the element and this viewpoint are registered as auto-modified,
    // because the link affects both sides.
    EnsureRoleClassificationItem(element);
    _registry.RegisterAutoModifiedObject(element);
    _registry.RegisterAutoModifiedObject(this);
  }

  public bool UnlinkViewpointFromClassificationItem(IElement? element)
  {
    // Returns false, with no side effects, when the element is not linked or is null; otherwise it
    // removes the link and registers both objects.
    if (GetRoleClassificationItem(element) == null)
    {
      return false;
    }

    RemoveRoleClassificationItem(element);
    _registry.RegisterAutoModifiedObject(element);
    _registry.RegisterAutoModifiedObject(this);
    return true;
  }

  public void SetSerialNumbers(SerialNumberFlags flags, bool next = false)
  {
    // The identifiers are read from the current OwnerGroup, so after a move this has to run once
    // the group has been assigned.
    _serialNumberOwnerBehavior.SetSerialNumbers(GetSerialNumberIdentifiers(), next, flags);
  }

  public void SetSerialNumber(SerialNumberFlags flags, int number)
  {
    SerialNumberContent content = GetSerialNumberIdentifiers();
    // Only these four values are handled, and any other value throws. Vault numbering needs no
    // scope identifier; the other three pass the matching part of the current scope.
    switch (flags)
    {
      case SerialNumberFlags.Vault:
        _serialNumberOwnerBehavior.SetSerialNumberInVault(number);
        break;
      case SerialNumberFlags.Group:
        _serialNumberOwnerBehavior.SetSerialNumberInGroup(content.Group, number);
        break;
      case SerialNumberFlags.Catalog:
        _serialNumberOwnerBehavior.SetSerialNumberInCatalog(content.Catalog, number);
        break;
      case SerialNumberFlags.Reference:
        _serialNumberOwnerBehavior.SetSerialNumberInReference(content.Reference, number);
        break;
      default:
        throw new ArgumentOutOfRangeException(nameof(flags), flags, null);
    }
  }

  public void DirectSetSerialNumbers(int vaultNumber, int referenceNumber, int catalogNumber, int groupNumber)
  {
    _serialNumberOwnerBehavior.DirectSetSerialNumbers(GetSerialNumberIdentifiers(), vaultNumber, referenceNumber,
                                                   catalogNumber, groupNumber);
  }

  public void MoveTo(IViewpointGroup value)
  {
    IViewpointGroup? oldGroup = OwnerGroup;
    // The change flags are worked out before OwnerGroup is replaced, because the old group is lost
    // after assignment. For example, a move between two groups of the same catalog gives group
    // true, catalog false, reference false, so only the group number is reassigned.
    bool groupChanged = oldGroup != value;
    bool catalogChanged = oldGroup?.ParentCatalog != value?.ParentCatalog;
    bool referenceChanged = oldGroup?.ParentCatalog?.Reference != value?.ParentCatalog?.Reference;

    OwnerGroup = value;

    if (groupChanged)
    {
      SetSerialNumbers(SerialNumberFlags.Group);
      // Runs after the assignment, so OwnerGroup is already the destination group here.
      OwnerGroup.InsertViewpoint(this);
    }

    if (catalogChanged)
    {
      SetSerialNumbers(SerialNumberFlags.Catalog);
    }

    if (referenceChanged)
    {
      SetSerialNumbers(SerialNumberFlags.Reference);
    }
  }

  public IViewpoint CopyTo(IViewpointGroup destGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options, ICheckProtectionCallback? checkProtectionCallback)
  {
    // The copy is created in the destination group with this viewpoint's protection value.
    IViewpoint copiedViewpoint = destGroup.CreateViewpoint(nameOfTheCopy, _propertyValueOwnerBehavior.GetProtection());

    // Realized contracts are copied before property values when both options are set.
    if (options.HasFlag(ClassificationItemCopyingOptions.RealizedContracts))
    {
      foreach (IContract realizedContract in RealizedContracts)
      {
        copiedViewpoint.RealizeContract(realizedContract);
      }
    }

    if (options.HasFlag(ClassificationItemCopyingOptions.PropertyValues))
    {
      _propertyValueOwnerBehavior.CopyPropertyValues(copiedViewpoint);
    }

    // Name is assigned after the values are copied, so the copy ends up named nameOfTheCopy
    // whatever the copied values held.
    copiedViewpoint.Name = nameOfTheCopy;

    if (options.HasFlag(ClassificationItemCopyingOptions.ViewpointElements))
    {
      foreach (IElement element in ElementsStored)
      {
        // Linking goes through LinkViewpointToClassificationItem, so elements already linked to
        // the copy are skipped and each new link registers both objects.
        copiedViewpoint.LinkViewpointToClassificationItem(element);
      }
    }

    return copiedViewpoint;
  }

  public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
  {
    return _propertyValueOwnerBehavior.GetProperties(options);
  }

  public bool Prefetched { get; set; }
  public void SetProtection(byte protection)
  {
    _propertyValueOwnerBehavior.SetProtection(protection);
  }

  public bool TryGetProtection(out byte protection)
  {
    return _propertyValueOwnerBehavior.TryGetProtection(out protection);
  }

  public IEnumerable<IContract> GetAllContracts(IConceptAppointer? conceptAppointer = null)
  {
    return _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);
  }

  public void ClonePropertyValue(IConceptPropertySource conceptPropertySource)
  {
    _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);
  }

  public IAssignedPropValue? GetAssignedPropValue(IPropertyQualifier propertyQualifier)
  {
    return _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);
  }

  public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit? measureUnit, IContractRealization? contractRealization = null)
  {
    _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);
  }

  public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit? measureUnit)
  {
    return _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);
  }

  public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
  {
    return _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);
  }

  public void ClonePropertyValues(IContract contract)
  {
    _propertyValueOwnerBehavior.ClonePropertyValues(contract);
  }

  public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization? contractRealization = null)
  {
    _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);
  }

  public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
  {
    return _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);
  }

  public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier)
  {
    return _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);
  }

  public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner)
  {
    _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);
  }

  public void CopyPropertyValues(IPropertyOwner dstOwner)
  {
    _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);
  }

  public void AddDynamicProperty(IContractPropertySource contractPropertySource)
  {
    _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);
  }

  public IContractRealization? GetContractRealization(IContract? contract)
  {
    // Forwards to the behavior's manual contract realization lookup.
    return _propertyValueOwnerBehavior.GetManualContractRealization(contract);
  }

  public byte GetProtection()
  {
    return _propertyValueOwnerBehavior.GetProtection();
  }

  public ISet<IContract> GetRealizedContracts()
  {
    return _propertyValueOwnerBehavior.GetRealizedContracts();
  }

  public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
  {
    _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);
  }

  public bool Realizes(IContract? contract)
  {
    return _propertyValueOwnerBehavior.Realizes(contract);
  }

  public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit? measureUnit, IContractRealization? contractRealization)
  {
    return _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);
  }

  public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
  {
    return _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();
  }

  public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
  {
    return ElementSecurity.GetRightForPropertyByContractPropertySource(contractPropertySource);
  }

  public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
  {
    return ElementSecurity.GetRightByContractPropertySourceChangedEventPublishers(contractPropertySource);
  }

  /// <summary>
  /// The owner group acts as the security group. A viewpoint has no securitable parent and always
  /// reports an empty child collection.
  /// </summary>
  public IGroupWithSecurity? GroupWithSecurity => OwnerGroup;

  public ISecuritableElement? ParentSecuritableElement => null;

  public IModelCollection<ISecuritableElement> ChildSecuritableElements => GetEmptyCollection<ISecuritableElement>();
  public Right Right => Data.Right;
  public IConceptualProperty UniqueIdProperty => CreateViewpointConceptualProperty(_registry.PropertyDefinitionsPackageRegistry.UniqueIdPropDef);

  public void RecalculateUniqueId()
  {
    _ableToHaveUniqueIdBehavior.RecalculateUniqueId();
  }

  /// <summary>
  /// A new info object is built on every read.
  /// </summary>
  public LocationableObjectInfo? LocationableObjectInfo => new ViewpointLocationableObjectInfo(this);
  public string GetDefaultLocation()
  {
    return _locateableApiObjectBehavior.GetDefaultLocation();
  }

  public Right? CalculateRight()
  {
    // Resubscribing comes first, so that a later change of the owner group, or of that group's
    // data, resets the cached right through OnRightMustBeUpdated.
    ResubscribeForRightMustBeChanged();

    // если группы не существуют, то права пользователя, который вычисляет объект
    if (OwnerGroup == null)
    {
      // With no owner group, the registry's default right for this object's TypeId is returned.
      return _registry.GetDefaultRightForClass(TypeId);
    }

    return OwnerGroup.Data.Right;
  }

  public void Delete()
  {
    Data.PrivateDelete();
  }

  private void SetNameDirectly(string? value)
  {
    Data.Name = value;
  }

  private void SetDescriptionDirectly(string? value)
  {
    Data.Description = value;
  }

  private IEnumerable<IConcept> DeriveAutoAppointedConcepts()
  {
    // Starts from the high independent concepts among the built-in viewpoint concepts. With an
    // owner group it adds the group's auto-appointed concepts; Union drops duplicates.
    IEnumerable<IConcept> autoAppointedConcepts = _registry.ConceptsPackageRegistry.GetHighIndependentConcepts(BuiltInConcepts());

    if (OwnerGroup == null!)
    {
      return autoAppointedConcepts;
    }

    return autoAppointedConcepts.Union(OwnerGroup.GetAutoAppointedConcepts());
  }

  private IEnumerable<IAppointedFormula> DeriveAutoAppointedFormulas()
  {
    // The formulas come entirely from the owner group's appointed formulas.
    return OwnerGroup.AllAppointedFormulas;
  }

  private IEnumerable<IElement> DeriveElements()
  {
    // Only elements that the registry's main-objects filter allows are kept. They are ordered by
    // Name with the default string comparer, which puts null names first.
    return ElementsStored
      .Where(t => _registry.MainObjectsFilter.ShouldBeShown(t))
      .OrderBy(t => t.Name);
  }

  private IEnumerable<IOwnerScope> DeriveScopes()
  {
    // Scopes are listed from narrowest to widest: the owner group, its ancestor groups, their
    // catalogs, the catalogs' references, and then realized contracts with their ancestors.
    var scopes = new List<IOwnerScope>
                 {
                   OwnerGroup
                 };

    // подгрузить все узлы внутри группы
    scopes.AddRange(OwnerGroup.AllParentNodes.OfType<IViewpointGroup>());

    // подгрузить все каталоги всех групп
    List<IViewpointCatalog> catalogs =
      scopes
        .OfType<IViewpointGroup>()
        .Select(t => t.ParentCatalog)
        .Distinct()
        .ToList();

    scopes.AddRange(catalogs);

    //подгрузить Справочник всех каталогов
    scopes.AddRange(
      catalogs
        .Select(t => t.Reference)
        .Distinct());

    // Contract scopes come last, after all the catalog-structure scopes.
    scopes.AddRange(_propertyValueOwnerBehavior.GetRealizedContractsAndAllAncestorsForConcepts());

    return scopes;
  }

  protected override void ProcessMemberChangedEvent(string memberName)
  {
    base.ProcessMemberChangedEvent(memberName);
    // Maps data member names to wrapper property notifications. A change to the data's OwnerNode
    // is reported as OwnerGroup, and names not listed get only the base handling.
    switch (memberName)
    {
      case nameof(Name):
        OnPropertyChanged(nameof(Name));
        break;
      case nameof(Hash):
        OnPropertyChanged(nameof(Hash));
        break;
      case nameof(UniqueId):
        OnPropertyChanged(nameof(UniqueId));
        break;
      case nameof(Description):
        OnPropertyChanged(nameof(Description));
        break;
      case nameof(IViewpointData.OwnerNode):
        OnPropertyChanged(nameof(OwnerGroup));
        break;
      case nameof(SerialNumbers):
        OnPropertyChanged(nameof(SerialNumbers));
        break;
    }
  }

  private IPublisher? SubscribeAutoAppointedConcepts()
  {
    // With no owner group there is no publisher to return, so null is returned.
    if (OwnerGroup == null!)
    {
      return null;
    }

    return OwnerGroup.EffectiveAppointedConcepts;
  }

  private IList<IPublisher> SubscribeAutoAppointedFormulas()
  {
    // The MemberProxy on OwnerGroup covers a change of group, and the group's formula collection
    // covers changes within the current group.
    return new IPublisher[]
           {
             new MemberProxy(this, nameof(OwnerGroup)),
             OwnerGroup.AllAppointedFormulas
           };
  }

  private IList<IPublisher> SubscribeElements()
  {
    // Covers three sources: the stored links, the filter's options, and the filtered state of each
    // element linked at the time this runs.
    var subscribeTo = new List<IPublisher> { ElementsStored };
    subscribeTo.AddRange(_registry.MainObjectsFilter.GetFilterOptionsPublishers());
    subscribeTo.AddRange(_registry.MainObjectsFilter.GetFilteredObjectsPublishers(ElementsStored.OfType<IModelObject>().ToList()));
    return subscribeTo;
  }

  private IList<IPublisher> SubscribeScopes()
  {
    // Covers a change of group, of its ancestor nodes and of realized contracts, which are the
    // inputs of DeriveScopes.
    return new IPublisher[]
           {
             new MemberProxy(this, nameof(OwnerGroup)), OwnerGroup.AllParentNodes, RealizedContracts
           };
  }

  private IConceptualProperty CreateViewpointConceptualProperty(IPropertyDefinition propertyDefinition)
  {
    // Every built-in property of a viewpoint is addressed under the viewpoint concept with the
    // DefaultNoEvents options.
    return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateConceptualProperty(this, _registry.ConceptsPackageRegistry.ViewpointConcept, propertyDefinition,
                                                                                        OwnerPropertyOptions.DefaultNoEvents);
  }

  /// <summary>Возвращает идентификаторы нумератора</summary>
  /// <returns>Объект содержащий идентификаторы всех частей области действия серийного номера</returns>
  /// <loa group="2" />
  public SerialNumberContent GetSerialNumberIdentifiers()
  {
    // Scope parts are taken from the current group. With no group, all three parts are null; with
    // a group but no catalog, only the group part is set.
    IViewpointGroup? group = OwnerGroup;
    IViewpointCatalog? catalog = group?.ParentCatalog;
    return new SerialNumberContent(
      catalog?.Reference,
      catalog,
      group);
  }
  private IList<IConcept> BuiltInConcepts()
  {
    return _registry.ConceptsPackageRegistry.GetViewpointBuiltinConcepts();
  }

  private void ResubscribeForRightMustBeChanged()
  {
    // The handler is created once with high priority and calls OnRightMustBeUpdated.
    if (_subscriber == null)
    {
      _subscriber = new MemberEventHandler(SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.High), OnRightMustBeUpdated);
    }

    // The publisher list is rebuilt on each call: the current group's data when a group exists,
    // plus the OwnerGroup member so that a later move is noticed.
    var subscribeTo = new List<IPublisher>();
    if (OwnerGroup != null)
    {
      subscribeTo.Add(OwnerGroup.Data);
    }

    subscribeTo.Add(new MemberProxy(this, nameof(OwnerGroup)));

    _subscriber.SetPublishers(subscribeTo);
  }

  private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
  {
    // The old right is captured before the reset so that the notification can carry both the old
    // and the new value.
    Right oldRight = Data.Right;

    Data.ResetRight();

    Right newRight = Data.Right;

    Data.NotifyRightChangedEvent(oldRight, newRight);
  }

  public IBaseGroup? OwnerBaseGroup
  {
    get => OwnerGroup;
    // The cast throws InvalidCastException when a non-null value is not an IViewpointGroup.
    set => OwnerGroup = (IViewpointGroup?)value;
  }

  IAbleToBeRecentData IAbleToBeRecent.Data => Data;

  public Guid Id
  {
    get => Data.Id;
    set => Data.Id = value;
  }

  public bool IsInFavorites
  {
    get
    {
      if (_isInFavoritesMember == null)
      {
        _isInFavoritesMember = _ableToBeFavoriteBehavior.CreateIsInFavoritesMember();
      }

      return _isInFavoritesMember.Value;
    }
  }

  public void MoveTo(IFavoritesStructureItem favoritesStructureItem)
  {
    _ableToBeFavoriteBehavior.MoveTo(favoritesStructureItem);
  }

  public bool CanMoveTo(IFavoritesStructureItem favoritesStructureItem)
  {
    return _ableToBeFavoriteBehavior.CanMoveTo(favoritesStructureItem);
  }

  IClassificationItemData IClassificationItem.Data => Data;

  public string? GetElementFactoryLocation()
  {
    // The "@ElementFactoryCode" property has to hold a table value; otherwise the result is null.
    if (GetPropertyValue("@ElementFactoryCode") is not ITablePropertyValue tablePropertyValue)
    {
      return null;
    }

    var location = new StringBuilder();
    ITableValue tableValue = tablePropertyValue;
    // Only a table with exactly one row is accepted. For example, a table with zero or two rows
    // gives null.
    if (tableValue.Value.Length != 1)
    {
      return null;
    }

    // The first cell of the single row is used; a cell that is not a string value gives a null
    // code, and so an empty result string.
    string? code = (tableValue.Value.Single()[0] as IStringPropertyValue)?.Value;
    location.Append(code);
    return location.ToString();
  }
}
