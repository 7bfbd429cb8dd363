/*
 * Represents a remote item on the client side. Its getters fetch values through base-class helpers
 * keyed by metadata descriptors and keep them in private backing fields. Its methods forward each
 * operation to ProxyClient as a call named by a metadata member plus an argument array. Scalar and
 * object values reach the fields in two ways: through the getters' RequestData calls and through
 * the SetValue override, which writes an incoming value into the matching field by index.
 * Collection members go through EnsureManagedCollection instead. The methods keep no state of
 * their own; results come from the proxy call or, for AssignPropertyValue, from the property
 * definition.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Objects
{
  /// <summary>
  /// Implements IMultiCatalogedItem on top of ApiObject, resolving every member through metadata
  /// under Meta.MultiCatalogedItem; members declared on interfaces are resolved against that type
  /// descriptor.
  /// </summary>
  internal class MultiCatalogedItem : ApiObject, IMultiCatalogedItem
  {
    #region Flds

    /// <summary>
    /// Backing fields for the scalar and object properties; each getter passes its field by ref to
    /// RequestData, and SetValue may also assign it, so both paths write the same storage.
    /// </summary>
    private IImagePropertyValue _tileImage;
    private IElement _linkedElement;
    private IGroup _ownerGroup;
    private ManagedApiCollection _links;
    private IGroupPropertyOwner _groupPropertyOwner;
    private IMultiGroup _multiGroup;
    private string _name;
    private bool _isInFavorites;
    private Guid _id;
    /// <summary>
    /// Like _links, these collection fields are handed only to EnsureManagedCollection in this
    /// class and are never assigned in SetValue.
    /// </summary>
    private ManagedApiCollection _realizedContracts;
    private ManagedApiCollection _allContracts;
    private ManagedApiCollection _inheritedConcepts;
    private ManagedApiCollection _autoAppointedConcepts;
    private ManagedApiCollection _properties;
    private ManagedApiCollection _scopes;
    #endregion

    #region Cons
    /// <summary>
    /// Passes the metadata and numeric object id straight to ApiObject and fills no field, so every
    /// value stays at its default until a getter or SetValue supplies it.
    /// </summary>
    public MultiCatalogedItem(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
    { }

    #endregion

    #region Props
    #region IPropertyOwner
    /// <summary>
    /// Interface-declared members are looked up with two arguments, the type descriptor
    /// Meta.MultiCatalogedItem and the interface member, so shared interface metadata resolves to
    /// this type's own slot.
    /// </summary>
    public IImagePropertyValue TileImage => RequestData(Meta.MultiCatalogedItem, Meta.IntfPropertyOwner.TileImage, ref _tileImage);

    public IElement LinkedElement => RequestData(Meta.MultiCatalogedItem, Meta.IntfLinkable.LinkedElement, ref _linkedElement);

    public IGroup OwnerGroup => RequestData(Meta.MultiCatalogedItem, Meta.IntfLinkable.OwnerGroup, ref _ownerGroup);

    /// <summary>
    /// Collection getters give only the interface member to EnsureManagedCollection, unlike
    /// RequestData, which also receives the type descriptor.
    /// </summary>
    public IApiReadOnlyCollection<ILink> Links => EnsureManagedCollection<ILink>(Meta.IntfLinkable.Links, ref _links);

    /// <summary>
    /// Members declared on the type itself use a single descriptor,
    /// Meta.MultiCatalogedItem.GroupPropertyOwner, with no separate type argument.
    /// </summary>
    public IGroupPropertyOwner GroupPropertyOwner => RequestData(Meta.MultiCatalogedItem.GroupPropertyOwner, ref _groupPropertyOwner);

    public IMultiGroup MultiGroup => RequestData(Meta.MultiCatalogedItem.MultiGroup, ref _multiGroup);

    public string Name => RequestData(Meta.MultiCatalogedItem, Meta.IntfAbleToHaveName.Name, ref _name);

    public bool IsInFavorites => RequestData(Meta.MultiCatalogedItem, Meta.IntfAbleToBeFavorite.IsInFavorites, ref _isInFavorites);
    public Guid Id => RequestData(Meta.MultiCatalogedItem, Meta.IntfAbleToHaveId.Id, ref _id);

    public IApiReadOnlyCollection<IContract> RealizedContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);

    public IApiReadOnlyCollection<IContract> AllContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);

    public IApiReadOnlyCollection<IConcept> InheritedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);

    public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);

    public IApiReadOnlyCollection<IProperty> Properties => EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);

    public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes => EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);
    #endregion
    #endregion

    #region Methods

    public Protection GetProtection()
    {
      // Calls with no arguments pass Array.Empty<object>() instead of allocating a new array; the
      // generic arguments give the result type and the interface the call is made through.
      return ProxyClient.Execute<Protection, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetProtection, Array.Empty<object>());
    }

    /// <summary>
    /// The options enum is cast to int before going into the argument array, as in every call here
    /// that takes an options value; contextGroup comes first, matching the ByContextGroupAndOptions
    /// member.
    /// </summary>
    public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
    {
      return ProxyClient.ExecuteCollection<IProperty, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, new object[] { contextGroup, (int)options });
    }

    public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default)
    {
      return ProxyClient.ExecuteCollection<IProperty, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, new object[] { contextGroup, (int)options });
    }

    public void CreateOwnProperty(IPropertyDefinition propertyDefinition)
    {
      ProxyClient.Execute<IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, new object[] { propertyDefinition });
    }

    /// <summary>
    /// ExecuteWithCollection is used because the argument, not the result, is a collection; the
    /// enumerable travels as the single element of the argument array.
    /// </summary>
    public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions)
    {
      ProxyClient.ExecuteWithCollection<IMultiCatalogedItem, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, new object[] { propertyDefinitions });
    }

    public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition)
    {
      return ProxyClient.Execute<bool, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, new object[] { propertyDefinition });
    }

    /// <summary>
    /// Makes no proxy call itself: it asks the definition to assign the value, handing this item as
    /// the owner, so a null definition throws NullReferenceException here.
    /// </summary>
    public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data)
    {
      return definition.AssignPropertyValue(this, contract, data);
    }

    public void Evaluate()
    {
      ProxyClient.Execute<IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.Evaluate, Array.Empty<object>());
    }

    /// <summary>
    /// When omitted, showMultiplicities is forwarded as null after the int-cast options.
    /// </summary>
    public ILinkableEndsTree CreateLinkableEndsTree(LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.None, ISet<LinkEndMultiplicity> showMultiplicities = null)
    {
      return ProxyClient.Execute<ILinkableEndsTree, IMultiCatalogedItem>(this, Meta.IntfLinkable.CreateLinkableEndsTreeByOptionsAndShowMultiplicities, new object[] { (int)options, showMultiplicities });
    }

    /// <summary>
    /// Only the value data is converted before sending, through
    /// PropertyValue.GetApiPropValueDataSerialize; definition and contract are passed unchanged.
    /// </summary>
    public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData)
    {
      return ProxyClient.Execute<bool, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, new object[] { definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData) });
    }

    public IElementLinksTree CreateLinksTree(ElementLinksTreeOptions options = ElementLinksTreeOptions.None)
    {
      return ProxyClient.Execute<IElementLinksTree, IMultiCatalogedItem>(this, Meta.IntfLinkable.CreateLinksTreeByOptions, new object[] { (int)options });
    }

    public IContractRealization RealizeContract(IContract contract)
    {
      return ProxyClient.Execute<IContractRealization, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.RealizeContractByContract, new object[] { contract });
    }

    public bool DerealizeContract(IContract contract)
    {
      return ProxyClient.Execute<bool, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, new object[] { contract });
    }

    public void AddDynamicProperty(IContractPropertySource contractPropertySource)
    {
      ProxyClient.Execute<IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, new object[] { contractPropertySource });
    }

    public ILinkInstance GetLinkInstance(ILink link)
    {
      return ProxyClient.Execute<ILinkInstance, IMultiCatalogedItem>(this, Meta.IntfLinkable.GetLinkInstanceByLink, new object[] { link });
    }

    public ILink GetLink(ILinkDefinitionEnd linkDefinitionEnd)
    {
      return ProxyClient.Execute<ILink, IMultiCatalogedItem>(this, Meta.IntfLinkable.GetLinkByLinkDefinitionEnd, new object[] { linkDefinitionEnd });
    }

    public void MoveTo(IFavoritesStructureItem targetStructureItem)
    {
      ProxyClient.Execute<IMultiCatalogedItem>(this, Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem, new object[] { targetStructureItem });
    }

    public bool CanMoveTo(IFavoritesStructureItem targetStructureItem)
    {
      return ProxyClient.Execute<bool, IMultiCatalogedItem>(this, Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem, new object[] { targetStructureItem });
    }

    public string GetDefaultLocation()
    {
      return ProxyClient.Execute<string, IMultiCatalogedItem>(this, Meta.IntfLocateableApiObject.GetDefaultLocation, Array.Empty<object>());
    }

    public bool CanRealizeContract(IContract contract)
    {
      return ProxyClient.Execute<bool, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, new object[] { contract });
    }

    public bool CanDerealizeContract(IContract contract)
    {
      return ProxyClient.Execute<bool, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, new object[] { contract });
    }

    public bool Realizes(IContract contract)
    {
      return ProxyClient.Execute<bool, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.RealizesByContract, new object[] { contract });
    }

    #region IPropertyOwner
    /// <summary>
    /// Overload without a context group; it targets the separate GetPropertiesByOptions member
    /// rather than the context-group variants above.
    /// </summary>
    public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default)
    {
      return ProxyClient.ExecuteCollection<IProperty, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, new object[] { (int)options });
    }

    public IPropertyValue GetPropertyValue(string propDefCode)
    {
      return ProxyClient.Execute<IPropertyValue, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, new object[] { propDefCode });
    }

    /// <summary>
    /// All three arguments are sent in the order named by the metadata member, including the
    /// default null contract and false ignoreEvents when the caller omits them.
    /// </summary>
    public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false)
    {
      return ProxyClient.Execute<IProperty, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, new object[] { propDefCode, contract, ignoreEvents });
    }

    public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false)
    {
      return ProxyClient.Execute<IProperty, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, new object[] { propertyQualifier, ignoreEvents });
    }

    public IContractRealization GetContractRealization(IContract contract)
    {
      return ProxyClient.Execute<IContractRealization, IMultiCatalogedItem>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, new object[] { contract });
    }
    #endregion
    #endregion

    #region Methods

    /// <summary>
    /// Stores a value delivered for a member slot identified by a byte index. Returns true once
    /// some slot accepts it and false if none matches.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
      // The base class gets the first chance, so an index it claims is never checked against this
      // class's members.
      if (base.SetValue(index, value))
        return true;

      // The checks run in order and the first match wins; each cast throws InvalidCastException if
      // the value has the wrong type.
      if (Meta.IntfPropertyOwner.TileImage.Match(Meta.MultiCatalogedItem, index))
      {
        _tileImage = (IImagePropertyValue)value;
        return true;
      }

      if (Meta.IntfLinkable.LinkedElement.Match(Meta.MultiCatalogedItem, index))
      {
        _linkedElement = (IElement)value;
        return true;
      }

      if (Meta.IntfLinkable.OwnerGroup.Match(Meta.MultiCatalogedItem, index))
      {
        _ownerGroup = (IGroup)value;
        return true;
      }

      // Type-specific members match on the index alone, while the interface members above are
      // matched relative to Meta.MultiCatalogedItem.
      if (Meta.MultiCatalogedItem.GroupPropertyOwner.Match(index))
      {
        _groupPropertyOwner = (IGroupPropertyOwner)value;
        return true;
      }

      if (Meta.MultiCatalogedItem.MultiGroup.Match(index))
      {
        _multiGroup = (IMultiGroup)value;
        return true;
      }

      if (Meta.IntfAbleToHaveName.Name.Match(Meta.MultiCatalogedItem, index))
      {
        _name = (string)value;
        return true;
      }

      if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.MultiCatalogedItem, index))
      {
        // Unboxing to bool or Guid throws NullReferenceException when value is null, whereas the
        // reference-typed fields above simply accept null.
        _isInFavorites = (bool)value;
        return true;
      }

      if (Meta.IntfAbleToHaveId.Id.Match(Meta.MultiCatalogedItem, index))
      {
        _id = (Guid)value;
        return true;
      }

      // Returning false tells the caller the index matched neither the base class nor any of the
      // scalar or object members checked here.
      return false;
    }
    #endregion
  }
}
