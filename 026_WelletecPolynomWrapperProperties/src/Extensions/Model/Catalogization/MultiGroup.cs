using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Exceptions;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

/// <summary>
/// Group of a multi-catalog, modelled on <see cref="MultiCatalog"/>: child groups, catalogued elements, concepts,
/// formulas, security and table settings come through the same behaviours.
/// </summary>
public abstract class MultiGroup : BaseGroup, IMultiGroup, ILocateableApiObject
{
    private readonly IAbleToHaveClassIdBehavior _ableToHaveClassIdBehavior;
    private readonly IConceptAppointerBehavior _conceptAppointerBehavior;
    private readonly IFormulaAppointerBehavior _formulaAppointerBehavior;
    private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
    private readonly IReferenceEntryBehavior _referenceEntryBehavior;
    private readonly IStructureItemBehavior _structureItemBehavior;
    private readonly IPropertiesModelRegistry _registry;
    private readonly IStructureItemWithCustomizableTableBehavior _structureItemWithCustomizableTableBehavior;
    protected readonly IPropertyValueOwnersScopeBehavior PropertyValueOwnersScopeBehavior;
    /// <summary>
    /// Collection members are held through weak references and recreated when collected. Calculated
    /// single members below are held strongly once created.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IAppointedFormula>>? _allAppointedFormulasMember;
    private WeakReference<ICalculatedCollectionMember<IStructureItem>>? _allChildStructureItemsMember;
    private WeakReference<IStoredCollectionMember<IAppointedFormula>>? _appointedFormulaDataMember;
    private WeakReference<ICalculatedCollectionMember<IStructureItem>>? _childStructureItemsMember;
    private ICalculatedMember<ICustomTableSettings>? _customTableSettingsMember;
    private WeakReference<IStoredCollectionMember<IReference>>? _entryReferenceMember;
    private WeakReference<ICalculatedCollectionMember<IMultiGroup>>? _filteredGroupsMember;
    private WeakReference<IStoredCollectionMember<IFormulaTargetQualifier>>? _formulaTargetQualifierMember;
    private ICalculatedMember<bool>? _isEntryMember;
    private WeakReference<IStoredCollectionMember<IReferenceEntryItem>>? _referenceEntryItemDataMember;
    private WeakReference<IStoredCollectionMember<IMultiGroup>>? _rootGroupsMember;
    private WeakReference<IStoredCollectionMember<IMultiGroup>>? _rootNodesMember;
    private ICalculatedMember<IGroupSecurity>? _securityMember;
    private WeakReference<ICalculatedCollectionMember<IConceptAppointer>>? _subAppointersMember;
    private WeakReference<ICalculatedCollectionMember<IFormulaAppointer>>? _subFormulaAppointersMember;
    private ICalculatedMember<IHierarchicalTableSettings>? _tableSettingsMember;
    private ICalculatedMember<bool>? _tableSettingsAreOverriddenForCurrentUserMember;
    private ICalculatedMember<IUserTableSettings>? _tableSettingsForCurrentUserMember;
    private WeakReference<IStoredCollectionMember<IUser>>? _userMember;
    private WeakReference<IStoredCollectionMember<IUserTableSettings>>? _userTableSettingsDataMember;
    private ICalculatedMember<IStructureItem>? _parentStructureItemMember;


    /// <summary>
    /// Behaviours are built from the package registries and receive this partly constructed
    /// instance. They must not call virtual members during construction.
    /// </summary>
    protected MultiGroup(IMultiGroupData data, IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager) : base(data, registry.CommonModelRegistry, subscriptionsManager)
    {
        _registry = registry;
        _structureItemWithCustomizableTableBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory
            .CreateStructureItemWithCustomizableTableBehavior(this);
        _ableToHaveClassIdBehavior = _registry.ClassIdsPackageRegistry.ModelObjectsFactory
            .CreateAbleToHaveClassIdBehavior();
        _formulaAppointerBehavior =
            _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateFormulaAppointerBehavior(this);
        _conceptAppointerBehavior =
            _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptAppointerBehavior(this);
        _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory
            .CreateLocateableApiObjectBehavior(this);
        _referenceEntryBehavior =
            _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateReferenceEntryBehavior(this);
        _structureItemBehavior =
            _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStructureItemBehavior(this);
        PropertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory
            .CreatePropertyValueOwnersScopeBehavior(this);
    }

    /// <summary>
    /// Groups and ChildNodes read the same Data.ChildNodes but keep separate member caches. Groups is
    /// exposed only as ChildrenSecuritableStructureItems.
    /// </summary>
    private IModelCollection<IMultiGroup> Groups =>
        MembersFactory.EnsureStoredCollectionMember<IBaseGroupData, IMultiGroup>(ref _rootGroupsMember, Data.ChildNodes,
            this, nameof(Groups)).Collection;

    public new IModelCollection<IMultiGroup> ChildNodes =>
        MembersFactory.EnsureStoredCollectionMember<IBaseGroupData, IMultiGroup>(ref _rootNodesMember, Data.ChildNodes,
            this, nameof(ChildNodes)).Collection;

    private ICalculatedMember<bool> IsEntryMember =>
        _isEntryMember ??= MembersFactory.CreateCalculatedMember(this, DeriveIsEntry, nameof(IsEntry), SubscribeIsEntry,
            ReverseDeriveIsEntry);

    public new IMultiGroupData Data => (IMultiGroupData)base.Data;

    IMultiGroupData IMultiGroup.Data => Data;

    IStructureItemWithSecurityData IStructureItemWithSecurity.Data => Data;

    public IModelCollection<IStructureItemWithSecurity> ChildrenSecuritableStructureItems => Groups;

    public IEnumerable<IMultiGroup> GetFilteredGroups()
    {
        // A group flagged IsJustCreated is always yielded, even if the main objects filter would
        // hide it. This keeps a group the user has just added visible in the tree.
        foreach (var group in ChildNodes)
            if (group.IsJustCreated || _registry.MainObjectsFilter.ShouldBeShown(group))
                yield return group;
    }

    public IModelCollection<IMultiGroup> FilteredGroups =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _filteredGroupsMember, this, DeriveFilteredGroups,
            SubscribeFilteredGroups, nameof(FilteredGroups)).Collection;

    /// <summary>
    /// The parent in the security tree is the parent group, or the catalog for a root group.
    /// </summary>
    public IStructureItemWithSecurity? ParentStructureItemWithSecurity => (IStructureItemWithSecurity?)ParentGroup ?? ParentCatalog;

    public IGroupSecurity Security =>
        (_securityMember ??=
            MembersFactory.CreateCalculatedMemberWeakObject(this, DeriveSecurity, nameof(Security))).Value;

    IStructureSecurity IStructureItemWithSecurity.Security => Security;

    public IStructureSecurityStorable StructureSecurityStorable => SecurityStorable;

    public IGroupSecurityStorable SecurityStorable
    {
        // This getter creates a new wrapper over Data.Security on each read. The setter stores
        // only the underlying data, and null clears it.
        get => _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateSecuritableCatalogNodeSecurity(Data.Security);
        set => Data.Security = value?.Data;
    }

    public IReference? StructureItemReference => Reference;

    public string? ChildSecuritableElementsMemberName => nameof(ChildNodes);

    IGroupWithSecurityData IGroupWithSecurity.Data => Data;

    IStructureItemWithTableSettingsData IStructureItemWithTableSettings.Data => Data;

    private ICalculatedMember<bool> TableSettingsAreOverriddenForCurrentUserMember =>
        _tableSettingsAreOverriddenForCurrentUserMember ??= MembersFactory.CreateCalculatedMember(this,
            _structureItemWithCustomizableTableBehavior.DeriveTableSettingsAreOverriddenForCurrentUser, nameof(TableSettingsAreOverriddenForCurrentUser),
            _structureItemWithCustomizableTableBehavior.SubscribeTableSettingsAreOverriddenForCurrentUser,
            value => { _structureItemWithCustomizableTableBehavior.ReverseDeriveTableSettingsAreOverriddenForCurrentUser(value); return true; });

    public bool TableSettingsAreOverriddenForCurrentUser
    {
        get => TableSettingsAreOverriddenForCurrentUserMember.Value;
        set => TableSettingsAreOverriddenForCurrentUserMember.Value = value;
    }

    public IUserTableSettings EnsureRoleUser(IUser obj)
    {
        return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUserTableSettings(Data.EnsureRoleUser(obj?.Data));
    }

    public IUserTableSettings GetRoleUser(IUser obj)
    {
        // A null user is passed on as null data, and the outcome depends on Data.GetRoleUser.
        return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUserTableSettings(Data.GetRoleUser(obj?.Data));
    }

    public bool RemoveRoleUser(IUser obj)
    {
        // A null user is passed on as null data here as well.
        return Data.RemoveRoleUser(obj?.Data);
    }

    public IModelCollection<IUserTableSettings> UserTableSettingsData =>
        MembersFactory.EnsureStoredCollectionMember(ref _userTableSettingsDataMember, Data.UserTableSettingsData, this,
            nameof(UserTableSettingsData)).Collection;

    public IList<IConceptPropertySource> GetAllDefaultConceptPropertySources()
    {
        return _structureItemWithCustomizableTableBehavior.GetAllDefaultConceptPropertySources();
    }

    /// <summary>
    /// By default nothing happens here. Subclasses override it to react to settings changes.
    /// </summary>
    public virtual void OnTableSettingsChanged(bool forceRecursive)
    {
    }

    public ICustomTableSettings CustomTableSettings =>
        (_customTableSettingsMember ??=
            MembersFactory.CreateCalculatedMemberWeakObject(this, DeriveCustomTableSettings, nameof(CustomTableSettings)))
                .Value;

    public IHierarchicalTableSettings TableSettings =>
        (_tableSettingsMember ??=
            MembersFactory.CreateCalculatedMemberWeakObject(this, DeriveTableSettings, nameof(TableSettings))).Value;

    /// <summary>
    /// Likewise, there is no parent to inherit table settings from.
    /// </summary>
    public IStructureItemWithTableSettings? ParentStructureItemWithTableSettings => (IStructureItemWithTableSettings?)ParentGroup ?? ParentCatalog;

    public virtual IInheritableTableSettings TableSettingsStorable
    {
        // This getter creates a new wrapper on each read, so reads do not share one instance. The
        // setter keeps only the wrapped data, and a null value clears the stored settings.
        get => _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateInheritableTableSettings(Data.TableSettings);
        set => Data.TableSettings = value?.Data;
    }

    /// <summary>
    /// Unlike a catalog, a group has settings of its own per user (as a viewpoint group has).
    /// </summary>
    public IUserTableSettings? TableSettingsForCurrentUser => (_tableSettingsForCurrentUserMember ??= MembersFactory.CreateCalculatedMemberWeakModelObject(this,
        _structureItemWithCustomizableTableBehavior.DeriveTableSettingsForCurrentUser, _structureItemWithCustomizableTableBehavior.SubscribeTableSettingsForCurrentUser,
        nameof(TableSettingsForCurrentUser))).Value;


    public IModelCollection<IUser> UsersWithOwnTableSettings =>
        MembersFactory.EnsureStoredCollectionMember(ref _userMember, Data.User, this, nameof(UsersWithOwnTableSettings))
            .Collection;

    IFormulaAppointerData IFormulaAppointer.Data => Data;

    public IModelCollection<IAppointedFormula> AllAppointedFormulas =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _allAppointedFormulasMember, this,
            DeriveAllAppointedFormulas, SubscribeAllAppointedFormulas, nameof(AllAppointedFormulas)).Collection;


    public abstract void OnAppointedFormulaChanged(IAppointedFormula appointedFormula);

    public IAppointedFormula? AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
    {
        return _formulaAppointerBehavior.AddAppointedFormula(formulaTargetQualifier, formula);
    }

    public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
    {
        return _formulaAppointerBehavior.CanAddAppointedFormula(formulaTargetQualifier, formula);
    }

    public IModelCollection<IAppointedFormula> AppointedFormulas =>
        MembersFactory.EnsureStoredCollectionMember(ref _appointedFormulaDataMember, Data.AppointedFormulaData, this,
            nameof(AppointedFormulas)).Collection;

    public IModelCollection<IFormulaTargetQualifier> FormulaTargetQualifier =>
        MembersFactory.EnsureStoredCollectionMember(ref _formulaTargetQualifierMember, Data.FormulaTargetQualifier, this,
            nameof(FormulaTargetQualifier)).Collection;

    public IModelCollection<IFormulaAppointer> SubFormulaAppointers =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _subFormulaAppointersMember, this,
            DeriveSubFormulaAppointers, SubscribeSubFormulaAppointers, nameof(SubFormulaAppointers)).Collection;

    /// <summary>
    /// Formula appointers below the group are its child groups; the super appointer is the parent
    /// group, or the catalog for a root group.
    /// </summary>
    public IFormulaAppointer? SuperFormulaAppointer => (IFormulaAppointer?)ParentGroup ?? ParentCatalog;

    public virtual IReadOnlyCollection<IPropertyOwner> GetFormulaAppointedOwners()
    {
        // No property owners receive formulas directly from the group itself.
        return Array.Empty<IPropertyOwner>();
    }

    /// <summary>
    /// A null qualifier passes null data to Data.EnsureRoleFormulaTargetQualifier. The stored
    /// result is then wrapped as an appointed formula.
    /// </summary>
    public IAppointedFormula? EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
    {
        return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(
            Data.EnsureRoleFormulaTargetQualifier(obj?.Data));
    }

    public IAppointedFormula? GetRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
    {
        return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(
            Data.GetRoleFormulaTargetQualifier(obj?.Data));
    }

    public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
    {
        return Data.RemoveRoleFormulaTargetQualifier(obj?.Data);
    }

    public string? ClassId
    {
        get => Data.ClassId;
        // The stored value is whatever ValidateClassId returns, which is not necessarily the
        // string that was passed in.
        set => Data.ClassId = BeforeSetValueClassId(value);
    }

    public void RecalculateUniqueIdForInheritors()
    {
        _ableToHaveClassIdBehavior.RecalculateUniqueIdForInheritors(this);
    }

    public string GetEffectiveClassId()
    {
        return _ableToHaveClassIdBehavior.GetEffectiveClassId(this);
    }

    public abstract IRunTimeClass RealizersRunTimeClass { get; }


    /// <summary>
    /// The order matters. TableSettingsStorable must be assigned before Inherit is set, because the
    /// getter wraps whatever Data.TableSettings holds at that moment. Setting Inherit first would
    /// act on the previous settings object, not the newly created one.
    /// </summary>
    public virtual void CompleteCreate()
    {
        BeforeSetValueParentNode(BaseParentGroup, BaseParentGroup);
        AfterSetValueParentNode(BaseParentGroup);
        _registry.CatalogizationPackageRegistry.CreateSecuritableCatalogNodeSecurity(this);
        TableSettingsStorable = _registry.OwnershipPackageRegistry.CreateInheritableTableSettings();
        TableSettingsStorable.Inherit = true;
    }

    IConceptAppointerData IConceptAppointer.Data => Data;

    public bool IsReverseOrder
    {
        get => _conceptAppointerBehavior.IsReverseOrder;
        set => _conceptAppointerBehavior.IsReverseOrder = value;
    }

    public IModelCollection<IAppointedConcept> AllAppointedConcepts => _conceptAppointerBehavior.AllAppointedConcepts;

    public IModelCollection<IAppointedConcept> AppointedConcepts => _conceptAppointerBehavior.AppointedConcepts;

    public IModelCollection<IConcept> Concepts => _conceptAppointerBehavior.Concepts;

    public IModelCollection<IAppointedConcept> CustomizedAppointedConcept =>
        _conceptAppointerBehavior.CustomizedAppointedConcept;

    public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts =>
        _conceptAppointerBehavior.EffectiveAppointedConcepts;

    public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData =>
        _conceptAppointerBehavior.OverlappedAppointedConceptData;

    public IModelCollection<IConceptAppointer> SubAppointers =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _subAppointersMember, this, DeriveSubAppointings,
            SubscribeSubAppointings, nameof(SubAppointers)).Collection;

    /// <summary>
    /// The group has no realizers of its own, so an empty collection is returned.
    /// </summary>
    public IModelCollection<IPropertyOwner> Realizers => GetEmptyCollection<IPropertyOwner>();

    /// <summary>
    /// The super appointer is the parent group, or the catalog for a root group.
    /// </summary>
    public IConceptAppointer? SuperAppointer => (IConceptAppointer?)ParentGroup ?? ParentCatalog;

    public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
    {
        return _conceptAppointerBehavior.AddConcept(concept, options);
    }

    /// <summary>
    /// This default appoints the concept with AutoAddToElements and Inheritable set.
    /// </summary>
    public IAppointedConcept AddConcept(IConcept concept)
    {
        return AddConcept(concept, AppointedConceptOptions.AutoAddToElements | AppointedConceptOptions.Inheritable);
    }

    public bool RemoveConcept(IConcept concept)
    {
        return _conceptAppointerBehavior.RemoveConcept(concept);
    }

    public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
    {
        return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);
    }

    public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
    {
        return _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept);
    }

    public void CustomizedAppointedConceptMove(int oldIndex, int index)
    {
        _conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index);
    }

    public IEnumerable<IConcept>? GetAutoAppointedConcepts()
    {
        return _conceptAppointerBehavior.GetAutoAppointedConcepts();
    }

    public IAppointedConcept? EnsureRoleConcept(IConcept obj)
    {
        return _conceptAppointerBehavior.EnsureRoleConcept(obj);
    }

    public IAppointedConcept? GetRoleConcept(IConcept obj)
    {
        return _conceptAppointerBehavior.GetRoleConcept(obj);
    }

    public bool RemoveRoleConcept(IConcept obj)
    {
        return _conceptAppointerBehavior.RemoveRoleConcept(obj);
    }

    public IOverlappedAppointedConcept? EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
    {
        return _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj);
    }

    public IOverlappedAppointedConcept? GetOverlappedAppointedConcept(IAppointedConcept obj)
    {
        return _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj);
    }

    public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
    {
        return _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj);
    }

    public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
    {
        _conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort);
    }

    public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false)
    {
        _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, remove);
    }

    public void MoveAppointedConcept(IAppointedConcept appointedConcept)
    {
        _conceptAppointerBehavior.MoveAppointedConcept(appointedConcept);
    }

    public IList<IConcept> GetPredefinedConcepts()
    {
        return _conceptAppointerBehavior.GetPredefinedConcepts();
    }

    public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept)
    {
        return _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept);
    }

    public void AppointedConceptDataMove(int oldPosition, int newPosition)
    {
        _conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition);
    }

    public IAppointedConcept GetAppointedConcept(IConcept concept)
    {
        return _conceptAppointerBehavior.GetAppointedConcept(concept);
    }

    /// <summary>
    /// Intentionally empty. The recursive variants are the ones subclasses implement.
    /// </summary>
    public virtual void OnAppointedConceptChanged()
    {
    }

    public abstract void OnAppointedConceptChangedRecursive();
    public abstract void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept);

    public string GetDefaultLocation()
    {
        return _locateableApiObjectBehavior.GetDefaultLocation();
    }

    public virtual LocationableObjectInfo LocationableObjectInfo => null;

    IReferenceEntryData IReferenceEntry.Data => Data;

    public bool IsEntry
    {
        get => IsEntryMember.Value;
        set => IsEntryMember.Value = value;
    }

    public abstract IReference? DerivedReference { get; }

    private IReference? Reference => DerivedReference;

    IOwnerScopeData IOwnerScope.Data => (IOwnerScopeData)Data;

    IStructureItemData IStructureItem.Data => (IStructureItemData)Data;

    /// <summary>
    /// The parent is the parent group, or the catalog for a root group; the member follows ParentGroup.
    /// </summary>
    public IStructureItem? ParentStructureItem =>
        (_parentStructureItemMember ??= MembersFactory.CreateCalculatedMemberWeakModelObject(this,
            CalculateParentStructureItem, SubscribeParentStructureItem, nameof(ParentStructureItem))).Value;

    private IStructureItem? CalculateParentStructureItem()
    {
        return (IStructureItem?)ParentGroup ?? ParentCatalog;
    }

    private IList<IPublisher> SubscribeParentStructureItem()
    {
        return
        [
            new MemberProxy(this, nameof(ParentGroup))
        ];
    }

    public IModelCollection<IStructureItem> AllChildStructureItems =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _allChildStructureItemsMember, this,
            CalculateAllChildStructureItems, GetPublishersAllChildStructureItems,
            nameof(AllChildStructureItems)).Collection;

    public IModelCollection<IStructureItem> AllParentStructureItems => _structureItemBehavior.AllParentStructureItems;

    /// <summary>
    /// The path in the hierarchy as the API's IBaseGroup.GetPath gives it: the parent structure
    /// items from the reference down, then this group.
    /// </summary>
    public override IReadOnlyList<object> GetPath() => [.. AllParentStructureItems, this];

    /// <summary>
    /// A group counts as below any IAllStandardReferences item and below each of its parent structure items.
    /// </summary>
    public bool IsSubFor(IStructureItem structureItem)
    {
        if (structureItem is IAllStandardReferences)
            return true;

        return AllParentStructureItems.Contains(structureItem);
    }

    public IModelCollection<IStructureItem> ChildStructureItems =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _childStructureItemsMember, this,
            CalculateChildStructureItems, GetPublishersChildStructureItems, nameof(ChildStructureItems)).Collection;

    /// <summary>
    /// The IsEntry member is subscribed after the base members are signed. Without this, IsEntry
    /// would not be recalculated when its source changes before it is first read.
    /// </summary>
    public override void SignAllDerived()
    {
        base.SignAllDerived();
        IsEntryMember.SubscribeValue();
    }

    public IModelCollection<IReference> EntryReference =>
        MembersFactory.EnsureStoredCollectionMember(ref _entryReferenceMember, Data.EntryReference, this,
            nameof(EntryReference)).Collection;

    public IModelCollection<IReferenceEntryItem> ReferenceEntryItemData =>
        MembersFactory.EnsureStoredCollectionMember(ref _referenceEntryItemDataMember, Data.ReferenceEntryItemData, this,
            nameof(ReferenceEntryItemData)).Collection;

    /// <summary>
    /// A null reference passes null data. The entry item returned is the wrapped result from Data.
    /// </summary>
    public IReferenceEntryItem? EnsureRoleEntryReference(IReference obj)
    {
        return _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateReferenceEntryItem(
            Data.EnsureRoleEntryReference(obj?.Data));
    }

    public IReferenceEntryItem? GetRoleEntryReference(IReference obj)
    {
        return _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateReferenceEntryItem(
            Data.GetRoleEntryReference(obj?.Data));
    }

    public bool RemoveRoleEntryReference(IReference obj)
    {
        return Data.RemoveRoleEntryReference(obj?.Data);
    }


    private IEnumerable<IMultiGroup> DeriveFilteredGroups()
    {
        return GetFilteredGroups();
    }

    private IList<IPublisher> SubscribeFilteredGroups()
    {
        // The publisher iterator is lazy, so it is turned into a list here. That way every
        // publisher is collected once, at subscription time.
        return GetFilteredGroupsPublishers().ToList();
    }

    /// <summary>
    /// These publishers must cover every input GetFilteredGroups reads: the child collection, each
    /// child's IsJustCreated flag, the filter options and the filter's view of the child groups. If one is
    /// left out, FilteredGroups is not recalculated when that input changes.
    /// </summary>
    private IEnumerable<IPublisher> GetFilteredGroupsPublishers()
    {
        yield return ChildNodes;

        // The per-group proxies and the filtered-objects publishers are built from the child groups
        // present at subscription time. A group added later is covered because the ChildNodes
        // publisher itself fires.
        foreach (var obj in ChildNodes)
            yield return new MemberProxy(obj, nameof(IMultiGroup.IsJustCreated));

        foreach (var publisher in _registry.MainObjectsFilter.GetFilterOptionsPublishers())
            yield return publisher;

        foreach (var publisher in _registry.MainObjectsFilter.GetFilteredObjectsPublishers(
                     ChildNodes.OfType<IModelObject>().ToList()))
            yield return publisher;
    }

    private IGroupSecurity DeriveSecurity()
    {
        return _registry.CatalogizationPackageRegistry.CreateGroupSecurity(this);
    }

    private ICustomTableSettings DeriveCustomTableSettings()
    {
        return _structureItemWithCustomizableTableBehavior.DeriveCustomTableSettings();
    }

    private IHierarchicalTableSettings DeriveTableSettings()
    {
        return _structureItemWithCustomizableTableBehavior.DeriveHierarchicalTableSettings();
    }

    private IEnumerable<IAppointedFormula> DeriveAllAppointedFormulas()
    {
        return _formulaAppointerBehavior.DeriveAllAppointedFormulas();
    }

    private IList<IPublisher> SubscribeAllAppointedFormulas()
    {
        return _formulaAppointerBehavior.SubscribeAllAppointedFormulas();
    }

    /// <summary>
    /// Sub appointers for formulas are exactly the child groups. Its publisher is ChildNodes, so any
    /// change to the child groups refreshes this collection.
    /// </summary>
    private IEnumerable<IFormulaAppointer> DeriveSubFormulaAppointers()
    {
        return ChildNodes;
    }

    private IPublisher SubscribeSubFormulaAppointers()
    {
        return ChildNodes;
    }

    private string? BeforeSetValueClassId(string? value)
    {
        return _ableToHaveClassIdBehavior.ValidateClassId(value);
    }

    /// <summary>
    /// Concept sub appointers are the child groups as well, kept current through ChildNodes.
    /// </summary>
    private IEnumerable<IConceptAppointer> DeriveSubAppointings()
    {
        return ChildNodes;
    }

    private IPublisher SubscribeSubAppointings()
    {
        return ChildNodes;
    }

    private bool DeriveIsEntry()
    {
        return _referenceEntryBehavior.GetIsEntry();
    }

    /// <summary>
    /// This returns true to report that the written value was handled. The stored state comes from
    /// the reference entry behaviour and is not kept in this member.
    /// </summary>
    private bool ReverseDeriveIsEntry(bool value)
    {
        _referenceEntryBehavior.SetIsEntry(value);
        return true;
    }

    private IPublisher SubscribeIsEntry()
    {
        return _referenceEntryBehavior.SubscribeIsEntry();
    }


    /// <summary>
    /// This walks the tree depth first in pre-order. Each child comes before all of its descendants,
    /// and then the next child follows.
    /// </summary>
    private IEnumerable<IStructureItem> CalculateAllChildStructureItems()
    {
        foreach (var rootNode in ChildNodes)
        {
            yield return rootNode;

            foreach (var structureItem in rootNode.AllChildStructureItems)
                yield return structureItem;
        }
    }

    /// <summary>
    /// The publishers list ChildNodes plus each child's AllChildStructureItems as they are when
    /// subscribing. A change deeper in any branch therefore reaches this collection through that
    /// child's own member.
    /// </summary>
    private IList<IPublisher> GetPublishersAllChildStructureItems()
    {
        List<IPublisher> publishersList = [ChildNodes];
        foreach (var rootNode in ChildNodes)
            publishersList.Add(rootNode.AllChildStructureItems);

        return publishersList;
    }

    /// <summary>
    /// Direct children are only the child groups; deeper groups appear in AllChildStructureItems.
    /// </summary>
    private IEnumerable<IStructureItem> CalculateChildStructureItems()
    {
        return ChildNodes;
    }

    private IList<IPublisher> GetPublishersChildStructureItems()
    {
        return
        [
            ChildNodes
        ];
    }

    /// <summary>
    /// An explicit setter lets name changes through IAbleToHaveChangeableName reach base.Name.
    /// </summary>
    string IAbleToHaveChangeableName.Name
    {
        get => base.Name;
        set => base.Name = value;
    }

    public IModelCollection<IStructureItemWithSecurity> AllParentItems => GetEmptyCollection<IStructureItemWithSecurity>();

    /// <summary>
    /// The scope reports unordered items with no extra data, and quick Contains checks.
    /// </summary>
    public bool IsOrdered => false;

    public bool HasExtraData => false;

    public bool FastContains => true;

    public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
    {
        return PropertyValueOwnersScopeBehavior.Intersect(inputScope);
    }

    public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
    {
        return PropertyValueOwnersScopeBehavior.Except(inputScope);
    }

    public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
    {
        return PropertyValueOwnersScopeBehavior.Union(inputScope);
    }

    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
    {
        return PropertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
    }

    public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        return PropertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return PropertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
        where T : class, IPropertyOwner
    {
        // A new ScopeTemporaryCacheInformation is created for each call, so nothing cached is
        // reused between calls.
        return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        return PropertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
    }

    public virtual IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(
        ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        // The result is cached under this group's Identifier, so the search queries run only
        // when the cache has no entry for it. Each query removes its own duplicates, but
        // identifiers returned by more than one query are all kept.
        return cache.GetOrCreate(Identifier, () =>
        {
            var identifiers = new List<CoreObjectIdentifier>();

            foreach (var searchQuery in GetOwnerIdentifiersSearchQuery<T>())
            {
                identifiers.AddRange(searchQuery.Distinct().Execute());
            }

            return identifiers;
        });
    }


    public abstract int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where TPropertyOwner : IPropertyOwner;

    public abstract IList<IContract> GetScopeContracts();

    public abstract IEnumerable<IList<IPropertyOwnerScopeItem>>
        GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner;

    protected virtual IEnumerable<ISearchQuery> GetOwnerIdentifiersSearchQuery<T>()
        where T : class, IPropertyOwner => [];

    /// <summary>
    /// The filter is deferred. ContainsPropertyValueOwner runs only when the result is enumerated,
    /// and it runs again on each enumeration.
    /// </summary>
    public virtual IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
    }

    public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        return PropertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
    }

    /// <summary>
    /// This overload uses a fresh temporary cache on every call. Callers that check many owners
    /// should use the overload that takes a shared cache.
    /// </summary>
    public bool Contains(IPropertyOwner propertyOwner)
    {
        return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
    }

    protected virtual bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner) => Contains(propValueOwner);

    public void Traverse(int level)
    {
        PropertyValueOwnersScopeBehavior.Traverse(level);
    }

    /// <summary>
    /// This overload also builds a fresh temporary cache per call.
    /// </summary>
    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
        return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
    }

    private WeakReference<IStoredCollectionMember<IGroupPropertyOwner>>? _multiCatalogedElementMember;
    private WeakReference<IStoredCollectionMember<IGroupPropertyOwner>>? _childElementsMember;
    private WeakReference<IStoredCollectionMember<IMultiCatalogedItem>>? _multiCatalogedItemsMember;
    private WeakReference<ICalculatedCollectionMember<IGroupPropertyOwner>>? _groupElementsMember;
    private WeakReference<ICalculatedCollectionMember<IGroupPropertyOwner>>? _filteredElementsMember;
    private WeakReference<ICalculatedCollectionMember<IGroupPropertyOwner>>? _allFilteredElementsMember;
    private WeakReference<ICalculatedCollectionMember<IMultiCatalogedItem>>? _filteredMultiCatalogedItemsMember;
    private WeakReference<ICalculatedCollectionMember<IAbleToHaveName>>? _filteredItemsOrderedMember;

    IAbleToHaveIconData IAbleToHaveIcon.Data => Data;

    public int IconCode
    {
        get => Data.IconCode;
        set => Data.IconCode = value;
    }

    public IMultiCatalog ParentCatalog
    {
        get => (IMultiCatalog)BaseCatalog;
        set => BaseCatalog = value;
    }

    public IMultiGroup ParentGroup
    {
        get => (IMultiGroup)BaseParentGroup;
        set => BaseParentGroup = value;
    }

    public ICatalogWithSecurity CatalogWithSecurity => ParentCatalog;

    public IEnumerable<ISecuritableElement> ChildSecuritableElements => GroupElements.OfType<ISecuritableElement>();

    public string MulticatalogedElementMemberName => nameof(MultiCatalogedElement);

    public abstract IReadOnlyList<IStatisticItem> Statistic { get; }

    /// <summary>
    /// Elements catalogued here in addition to their own group.
    /// </summary>
    public IModelCollection<IGroupPropertyOwner> MultiCatalogedElement =>
        MembersFactory.EnsureStoredCollectionMember(ref _multiCatalogedElementMember, Data.MultiCatalogedElement, this,
            nameof(MultiCatalogedElement)).Collection;

    /// <summary>
    /// Elements whose own group is this one.
    /// </summary>
    public IModelCollection<IGroupPropertyOwner> ChildElements =>
        MembersFactory.EnsureStoredCollectionMember(ref _childElementsMember, Data.ChildElements, this,
            nameof(ChildElements)).Collection;

    public IModelCollection<IMultiCatalogedItem> MultiCatalogedItems =>
        MembersFactory.EnsureStoredCollectionMember(ref _multiCatalogedItemsMember, Data.MultiCatalogedItemData, this,
            nameof(MultiCatalogedItems)).Collection;

    /// <summary>
    /// The group's own elements first, then the ones catalogued here.
    /// </summary>
    public IModelCollection<IGroupPropertyOwner> GroupElements =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _groupElementsMember, this,
            () => ChildElements.Concat(MultiCatalogedElement).Distinct(),
            () => (IList<IPublisher>)[ChildElements, MultiCatalogedElement], nameof(GroupElements)).Collection;

    public IModelCollection<IGroupPropertyOwner> FilteredElements =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _filteredElementsMember, this,
            () => GroupElements.Where(ShouldBeShown),
            SubscribeFilteredElements, nameof(FilteredElements)).Collection;

    public IModelCollection<IGroupPropertyOwner> AllFilteredElements =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _allFilteredElementsMember, this, GetAllFilteredElements,
            () => (IList<IPublisher>)[FilteredElements, FilteredGroups, .. FilteredGroups.Select(t => t.AllFilteredElements)],
            nameof(AllFilteredElements)).Collection;

    public IModelCollection<IMultiCatalogedItem> FilteredMultiCatalogedItems =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _filteredMultiCatalogedItemsMember, this,
            () => MultiCatalogedItems.Where(t => ShouldBeShown(t.GroupPropertyOwner)),
            () => (IList<IPublisher>)[MultiCatalogedItems, FilteredElements], nameof(FilteredMultiCatalogedItems)).Collection;

    /// <summary>
    /// Shown elements sorted by name (the trees list the shown groups before them).
    /// </summary>
    public IModelCollection<IAbleToHaveName> FilteredItemsOrdered =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _filteredItemsOrderedMember, this,
            () => FilteredElements.OrderBy(t => t.Name).Cast<IAbleToHaveName>(),
            () => (IList<IPublisher>)[FilteredElements], nameof(FilteredItemsOrdered)).Collection;

    private bool ShouldBeShown(IGroupPropertyOwner element) =>
        element.IsJustCreated || _registry.MainObjectsFilter.ShouldBeShown(element);

    private IList<IPublisher> SubscribeFilteredElements()
    {
        List<IPublisher> publishers = [GroupElements];
        publishers.AddRange(_registry.MainObjectsFilter.GetFilterOptionsPublishers());
        publishers.AddRange(_registry.MainObjectsFilter.GetFilteredObjectsPublishers(GroupElements.OfType<IModelObject>().ToList()));
        return publishers;
    }

    public IEnumerable<IGroupPropertyOwner> GetAllFilteredElements() =>
        FilteredElements.Concat(GetFilteredGroups().SelectMany(t => t.GetAllFilteredElements())).Distinct();

    public abstract IGroupPropertyOwner CreateGroupPropertyOwner(Guid id, string name, byte protection);

    public abstract IGroupPropertyOwner CreateGroupPropertyOwner(string name, byte protection);

    /// <summary>
    /// Realizes on the element every concept appointed here (or inherited) that is added to elements automatically.
    /// </summary>
    public void RealizeMandatoryContractsFor(IGroupPropertyOwner groupPropertyOwner)
    {
        foreach (var appointedConcept in AllAppointedConcepts.Where(t => t.Options.HasFlag(AppointedConceptOptions.AutoAddToElements)).ToList())
            if (groupPropertyOwner.CanRealizeContract(appointedConcept.Concept))
                groupPropertyOwner.RealizeContract(appointedConcept.Concept);
    }

    public IMultiCatalogedItem EnsureRoleMultiCatalogedElement(IGroupPropertyOwner obj, Guid? multiCatalogedItemId = null)
    {
        var data = Data.EnsureRoleMultiCatalogedElement(obj?.Data);
        if (multiCatalogedItemId.HasValue)
            data.Id = multiCatalogedItemId.Value;
        return _registry.CatalogizationPackageRegistry.GetMultiCatalogedItem(data);
    }

    public IMultiCatalogedItem GetRoleMultiCatalogedElement(IGroupPropertyOwner obj)
    {
        var data = Data.GetRoleMultiCatalogedElement(obj?.Data);
        return data == null ? null : _registry.CatalogizationPackageRegistry.GetMultiCatalogedItem(data);
    }

    public bool RemoveRoleMultiCatalogedElement(IGroupPropertyOwner obj) => Data.RemoveRoleMultiCatalogedElement(obj?.Data);

    /// <summary>
    /// With validation an element is not excluded from its own group, only from groups it is catalogued in.
    /// </summary>
    public bool ExcludeMultiCatalogedElement(IGroupPropertyOwner element, bool useValidation = true)
    {
        if (useValidation && element.OwnerGroup == this)
            return false;
        return RemoveRoleMultiCatalogedElement(element);
    }

    public bool RemoveMultiCatalogedItem(IMultiCatalogedItem multiCatalogedItem) =>
        RemoveRoleMultiCatalogedElement(multiCatalogedItem.GroupPropertyOwner);

    public IMultiCatalogedItem CreateMultiCatalogedElement(IGroupPropertyOwner groupPropertyOwner, Guid? multiCatalogedItemId = null)
    {
        if (!CanCreateMultiCatalogedElement(groupPropertyOwner))
            throw new CannotCreateMultiCatalogItemException(StringResources.CatalogizationGroupCannotBeAssignedParentGroupException);
        return EnsureRoleMultiCatalogedElement(groupPropertyOwner, multiCatalogedItemId);
    }

    /// <summary>
    /// An element of this group's kind, not already in it, can be catalogued here.
    /// </summary>
    public bool CanCreateMultiCatalogedElement(IGroupPropertyOwner groupPropertyOwner) =>
        groupPropertyOwner != null && groupPropertyOwner.OwnerGroup != this && GetRoleMultiCatalogedElement(groupPropertyOwner) == null
        && CanMoveElementToThisGroup(groupPropertyOwner);

    public void CheckCanMoveElementToThisGroup(IGroupPropertyOwner groupPropertyOwner)
    {
        if (!CanMoveElementToThisGroup(groupPropertyOwner))
            throw new CannotCreateMultiCatalogItemException(StringResources.CatalogizationGroupCannotBeAssignedParentGroupException);
    }

    /// <summary>
    /// Only elements of the class this group realizes belong in it.
    /// </summary>
    public bool CanMoveElementToThisGroup(IGroupPropertyOwner groupPropertyOwner) =>
        groupPropertyOwner.Data.TypeInfo == RealizersRunTimeClass || groupPropertyOwner.Data.TypeInfo.IsSubClassOf(RealizersRunTimeClass);

    /// <summary>
    /// Elements of this group and of all its child groups.
    /// </summary>
    protected IEnumerable<IGroupPropertyOwner> GetAllGroupElements() =>
        GroupElements.Concat(ChildNodes.OfType<MultiGroup>().SelectMany(t => t.GetAllGroupElements())).Distinct();

    /// <summary>
    /// Whether the element stands in this group or in one of its child groups.
    /// </summary>
    protected bool ContainsMultiElement(IGroupPropertyOwner element) =>
        element != null && element.ParentGroups.Any(group => group == this || group.AllParentNodes.Contains(this));
}
