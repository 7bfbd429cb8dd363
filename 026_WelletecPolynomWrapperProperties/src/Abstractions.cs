#pragma warning disable CS1591
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// A table value combines formula, id and property-value capabilities. It holds rows, columns
  /// tied to definitions, and unique values, and each of these is exposed only through a getter.
  /// </summary>
  public interface ITablePropertyValueData : IFormulaAppointerData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, IPropValueData
  {
    ICoreObjectWrapperCollection<ITablePropertyRowData> Rows { get; }
    ICoreObjectWrapperCollection<ITablePropertyDefinitionColumnData> TablePropertyDefinitionColumn { get; }
    /// <summary>
    /// Ensure, Get and Remove are keyed by a definition column and return the matching
    /// ITablePropertyValueColumnData link object. Remove reports its outcome as a bool. The
    /// interface does not say whether Get returns null when no link exists, so check the
    /// implementation before relying on it.
    /// </summary>
    ITablePropertyValueColumnData EnsureRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData obj);
    ITablePropertyValueColumnData GetRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData obj);
    bool RemoveRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData obj);
    /// <summary>
    /// The element type of this collection matches what Ensure and Get return, so it lists the link
    /// objects themselves rather than the definition columns held in TablePropertyDefinitionColumn.
    /// </summary>
    ICoreObjectWrapperCollection<ITablePropertyValueColumnData> TablePropertyValueColumnData { get; }
    /// <summary>
    /// Each entry points back through IUniqueContractPropertyValueData.TablePropertyValue, which is
    /// settable on that side, so the collection and the back-reference describe one relation from
    /// both ends.
    /// </summary>
    ICoreObjectWrapperCollection<IUniqueContractPropertyValueData> UniqueValues { get; }
  }

  /// <summary>
  /// Settings that link property qualifiers to table column definitions, using the same
  /// Ensure/Get/Remove shape as the table value above, with ITableColumnDefinitionData as the link
  /// type.
  /// </summary>
  public interface ITableSettingsData : ITableSettingsBaseData
  {
    ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier { get; }
    /// <summary>
    /// Keyed by the qualifier, and returns the column definition that links it to these settings.
    /// Remove returns a bool instead of the link object.
    /// </summary>
    ITableColumnDefinitionData EnsureRolePropertyQualifier(IPropertyQualifierData obj);
    ITableColumnDefinitionData GetRolePropertyQualifier(IPropertyQualifierData obj);
    bool RemoveRolePropertyQualifier(IPropertyQualifierData obj);
    ICoreObjectWrapperCollection<ITableColumnDefinitionData> TableColumnDefinitionData { get; }
  }

  /// <summary>
  /// Carries an int Hash and a Guid Signature next to its contract values, its customized source
  /// and its owning table value. All four of its settable references can be replaced by callers.
  /// </summary>
  public interface IUniqueContractPropertyValueData : ICoreObject, IAccessControlObject, IObjectIdentifier, IStateOwnership
  {
    /// <summary>
    /// Hash and Signature are both plain read/write properties. Nothing in this interface derives
    /// them from the object's content, so any consistency between them and the values comes from
    /// implementations.
    /// </summary>
    int Hash { get; set; }
    System.Guid Signature { get; set; }
    ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValues { get; }
    IContractPropertySourceData CustomizedPropertySource { get; set; }
    ITablePropertyValueData TablePropertyValue { get; set; }
  }

  /// <summary>
  /// Holds a double Value with MinValue and MaxValue and a display format. The interface imposes no
  /// order among the three numbers, so a rule such as MinValue &lt;= Value &lt;= MaxValue can only
  /// come from implementations.
  /// </summary>
  public interface IUnmeasuredDoublePropertyValueData : ICoreObject, IAccessControlObject, IObjectIdentifier, IStateOwnership
  {
    Welletec.Polynom.Wrapper.Common.PropValueDoubleFormat FormatType { get; set; }
    int Hash { get; set; }
    double MaxValue { get; set; }
    double MinValue { get; set; }
    double Value { get; set; }
    /// <summary>
    /// Read-only getter for the double property values linked to this unmeasured value. Callers
    /// change membership through the collection rather than by assigning a new one.
    /// </summary>
    ICoreObjectWrapperCollection<IDoublePropertyValueData> DoublePropertyValues { get; }
  }

  /// <summary>
  /// Extends table settings with the structure item and the user they belong to, both settable, so
  /// the same settings shape can be scoped per user.
  /// </summary>
  public interface IUserTableSettingsData : ITableSettingsData
  {
    IStructureItemWithTableSettingsData StructureItem { get; set; }
    Welletec.Polynom.Wrapper.Security.IUserData User { get; set; }
  }

  /// <summary>
  /// The 2d and 3d factory tables declare the same single extra member, a settable element factory
  /// table row. Their listed base interfaces are already inherited through
  /// IViewpointFactoryTableData.
  /// </summary>
  public interface IViewpoint2dFactoryTableData : IViewpointFactoryTableData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, IConceptAppointerData, IOwnerScopeData
  {
    IElementFactoryTableRowData ElementFactoryTableRow { get; set; }
  }

  public interface IViewpoint3dFactoryTableData : IViewpointFactoryTableData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, IConceptAppointerData, IOwnerScopeData
  {
    IElementFactoryTableRowData ElementFactoryTableRow { get; set; }
  }

  public interface IViewpointCatalogData : IConceptAppointerData, Welletec.Polynom.Wrapper.Common.IBaseCatalogData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Wrapper.Common.ILocationableObjectData, ICatalogWithSecurityData, Welletec.Polynom.Wrapper.Properties.IFormulaAppointerData, Welletec.Polynom.Wrapper.Properties.IOwnerScopeData, Welletec.Polynom.Wrapper.Properties.IStructureItemData, Welletec.Polynom.Wrapper.Properties.IStructureItemWithTableSettingsData
  {
    /// <summary>
    /// A viewpoint catalog adds one settable standard reference on top of its catalog, security,
    /// structure and table-settings capabilities.
    /// </summary>
    IReferenceData StandardReference { get; set; }
  }

  /// <summary>
  /// A viewpoint links to elements through IViewpointItemData link objects, sits under an
  /// IViewpointGroupData owner, and carries property, naming, classification and favorite or recent
  /// capabilities from its base interfaces.
  /// </summary>
  public interface IViewpointData : IPropertyValueOwnerData, ICustomPropertyValueOwnerData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Wrapper.Common.ILocationableObjectData, ISerialNumberOwnerData, IAbleToHaveUniqueIdData, Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, Welletec.Polynom.Wrapper.Security.IAbleToBeRecentData, IAbleToBeFavoriteData, IPropertyOwnerData, IClassificationItemData
  {
    /// <summary>
    /// These three members take no arguments and return nothing. Whether Disable and Enable calls
    /// nest or must be paired, and when the reset event fires, is left to the implementation.
    /// </summary>
    void DisableNotificationsContractRealization();
    void EnableNotificationsContractRealization();
    void EmitEventContractRealizationReset();
    ICoreObjectWrapperCollection<IElementData> Elements { get; }
    /// <summary>
    /// Keyed by an element, returns the IViewpointItemData that links it to this viewpoint. That
    /// link object exposes both ends through its Elements and Viewpoint properties.
    /// </summary>
    IViewpointItemData EnsureRoleElements(IElementData obj);
    IViewpointItemData GetRoleElements(IElementData obj);
    bool RemoveRoleElements(IElementData obj);
    /// <summary>
    /// Settable owner group. IViewpointGroupData.Viewpoints lists viewpoints from the group side,
    /// so the two members describe the same relation.
    /// </summary>
    IViewpointGroupData OwnerNode { get; set; }
    ICoreObjectWrapperCollection<IViewpointItemData> ViewpointItemData { get; }
  }

  public interface IViewpointFactoryTableData : Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, IConceptAppointerData, IOwnerScopeData
  {
    /// <summary>
    /// Rows of this table each point back through
    /// IViewpointFactoryTableRowData.ViewpointFactoryTable.
    /// </summary>
    ICoreObjectWrapperCollection<IViewpointFactoryTableRowData> ViewpointFactoryTableRows { get; }
  }

  public interface IViewpointFactoryTableRowData : IPropertyOwnerData, IPropertyValueOwnerData, ICustomPropertyValueOwnerData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Wrapper.Common.IAbleToHaveCodeData, Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData, Welletec.Polynom.Wrapper.Common.IHavingSiblingsData
  {
    /// <summary>
    /// InnerCode is a plain string that sits alongside the code and absolute-code capabilities
    /// inherited by the row. The interface does not define how the three relate.
    /// </summary>
    string InnerCode { get; set; }
    IViewpointFactoryTableData ViewpointFactoryTable { get; set; }
  }

  public interface IViewpointGroupData : IConceptAppointerData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData, Welletec.Polynom.Wrapper.Common.ILocationableObjectData, IGroupWithSecurityData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIconData, IFormulaAppointerData, IStructureItemWithTableSettingsData, IStructureItemData, IOwnerScopeData, Welletec.Polynom.Wrapper.Common.IBaseGroupData
  {
    ICoreObjectWrapperCollection<IViewpointData> Viewpoints { get; }
  }

  /// <summary>
  /// A link object with exactly two settable ends, one element and one viewpoint, returned by the
  /// Ensure/Get role methods on IViewpointData.
  /// </summary>
  public interface IViewpointItemData : ICoreObject, IAccessControlObject, IObjectIdentifier, IStateOwnership
  {
    IElementData Elements { get; set; }
    IViewpointData Viewpoint { get; set; }
  }

  public interface IViewpointTableDefinitionData : IPropertyOwnerData, IPropertyValueOwnerData, ICustomPropertyValueOwnerData, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdData
  {
    /// <summary>
    /// Settable element factory for this table definition.
    /// </summary>
    IElementFactoryData ElementFactory { get; set; }
  }
}

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Plain (non-flags) direction with four distinct values from 0 to 3, so each link definition
  /// takes exactly one of them, and None is the zero default.
  /// </summary>
  public enum LinkDefDirection : uint
  {
    None = 0,
    Equal = 1,
    Forward = 2,
    Backward = 3,
  }

  /// <summary>
  /// Flags with one bit per multiplicity. All is 15, which is 1|2|4|8, and combinations are
  /// possible; for example One|ZeroOrOne is 5.
  /// </summary>
  [System.FlagsAttribute]
  public enum LinkDefinitionEndMultiplicity : uint
  {
    None = 0,
    One = 1,
    OneOrMany = 2,
    ZeroOrOne = 4,
    ZeroOrMany = 8,
    All = 15,
  }

  /// <summary>
  /// Aggregate is the only named bit, so a value is either None (0) or has bit 1 set.
  /// </summary>
  [System.FlagsAttribute]
  public enum LinkDefinitionEndOptions : uint
  {
    None = 0,
    Aggregate = 1,
  }

  /// <summary>
  /// Only None is named. Any nonzero value has no named flag.
  /// </summary>
  [System.FlagsAttribute]
  public enum LinkDefinitionEndScopeOptions : uint
  {
    None = 0,
  }

  /// <summary>
  /// Plain state with four values. Unknown is 0, so an uninitialized field reads as Unknown.
  /// </summary>
  public enum PropertySourceState : uint
  {
    Unknown = 0,
    SimpleProperty = 1,
    LinkToOwnProperty = 2,
    LinkToConceptProperty = 3,
  }
}
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model
{
  /// <summary>
  /// The factory is disposable and also inherits the common model-object and applicability-package
  /// factories. CreateRestrictedListUserOptions returns the IRestrictedListUserOptions type that
  /// CreateUserOptionsForRestrictedList takes, so its result can be passed straight into that call
  /// together with a restricted list.
  /// </summary>
  public interface IPropertiesModelFactory : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObjectsFactory, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability.IApplicabilityPackageFactory, System.IDisposable
  {
    Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security.IRestrictedListUserOptions CreateRestrictedListUserOptions(IRestrictedListUserOptionsData data);
    Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security.IUserOptionsForRestrictedList CreateUserOptionsForRestrictedList(Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.IRestrictedList restrictedList, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security.IRestrictedListUserOptions restrictedListUserOptions);
  }

  /// <summary>
  /// Each query method builds ISearchQuery sequences for one scope kind. The type argument,
  /// constrained to IPropertyOwner, picks the property owner kind being searched for. The contract
  /// methods return IContract lists for one scope object.
  /// </summary>
  public interface IPropertiesModelQueriesSystem
  {
    /// <summary>
    /// The parameterless methods fix the scope kind by their name and vary only by the type
    /// argument, for example RequestElementAsScopeQueries&lt;T&gt;() for elements.
    /// </summary>
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestLinkInstanceAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestElementAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    /// <summary>
    /// The "IsIn" methods take a list of scope objects, while the "Is" methods such as
    /// RequestCatalogAsScopeQueriesWhereCatalogIs take a single one.
    /// </summary>
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestGroupAsScopeQueriesWhereGroupIsIn<TPropertyOwner>(System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup> groups) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestCatalogAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestCatalogAsScopeQueriesWhereCatalogIs<TPropertyOwner>(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog catalog) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestFileAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestDocumentAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestDocumentGroupAsScopeQueriesWhereDocumentGroupIsIn<TPropertyOwner>(System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentGroup> documentGroups) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestDocumentCatalogAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestDocumentCatalogAsScopeQueriesWhereDocumentCatalogIs<TPropertyOwner>(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog documentCatalog) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestViewpointAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestViewpointGroupAsScopeQueriesWhereViewpointGroupIsIn<TPropertyOwner>(System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointGroup> viewpointGroups) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestViewpointCatalogAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestViewpointCatalogAsScopeQueriesWhereViewpointCatalogIs<TPropertyOwner>(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointCatalog viewpointCatalog) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestReferenceAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestAllReferencesAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestElementFactoryTableRowAsScopeQueries<TPropertyOwner>() where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestElementFactoryTableAsScopeQueriesWhereElementFactoryTableIsIn<TPropertyOwner>(System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactoryTable> elementFactoryTables) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    /// <summary>
    /// The two overloads differ only in list element type, 2d or 3d. Because IList&lt;T&gt; is
    /// invariant, a list typed with any other element type matches neither overload.
    /// </summary>
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<TPropertyOwner>(System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpoint2dFactoryTable> viewpointFactoryTables) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    System.Collections.Generic.IEnumerable<Welletec.Polynom.Engine.Core.Interfaces.ISearchQuery> RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<TPropertyOwner>(System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpoint3dFactoryTable> viewpointFactoryTables) where TPropertyOwner : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    /// <summary>
    /// Returns contracts for every standard reference scope, while
    /// RequestStandardReferenceScopeContracts narrows the result to one reference.
    /// </summary>
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestAllStandardReferencesScopeContracts();
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestStandardReferenceScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference);
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestCatalogScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog catalog);
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestGroupScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup group);
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestDocumentCatalogScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog documentCatalog);
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestDocumentGroupScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentGroup documentGroup);
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestViewpointCatalogScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointCatalog viewpointCatalog);
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestViewpointGroupsScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointGroup viewpointGroup);
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestElementFactoryTableScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactoryTable elementFactoryTable);
    /// <summary>
    /// Takes IViewpointFactoryTable, so a single method serves the table contracts where the
    /// scope-query methods above split into 2d and 3d overloads.
    /// </summary>
    System.Collections.Generic.IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract> RequestViewpointFactoryTableScopeContracts(Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpointFactoryTable viewpointFactoryTable);
  }
}
