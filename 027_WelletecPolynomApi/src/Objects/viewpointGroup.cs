/*
 * Client-side proxy for a viewpoint group: each property and method forwards to a remote object
 * through ProxyClient or base-class helpers, keyed by entries of the Meta tables. Scalar and
 * single-object properties keep their value in a private field passed by reference to RequestData
 * or SendData. The SetValue and GetValue overrides fill and read those same fields by mapping a
 * byte index to a field. Collection properties go through EnsureManagedCollection and keep their
 * result in ManagedApiCollection fields. Create, copy, move and appoint operations are direct
 * ProxyClient.Execute calls that keep no local state, while scope set operations and enumerations
 * build new objects that use this group as their source.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// Both SetValue and GetValue defer to BaseGroup first, so an index the base class handles never
/// reaches the field mappings in this class.
/// </summary>
internal class ViewpointGroup : BaseGroup, IViewpointGroup
{
    /// <summary>
    /// Holds the group security. SetValue writes it for two metadata entries, the group security
    /// and the structure-item security, and both the public Security property and the explicit
    /// IStructureItemWithSecurity.Security read it.
    /// </summary>
    private IGroupSecurity _security;

    private string _classId;

    private int _iconCode;

    /// <summary>
    /// The ManagedApiCollection fields are handed by reference only to EnsureManagedCollection;
    /// SetValue and GetValue never touch them, so the index mapping below covers only scalar and
    /// single-object values.
    /// </summary>
    private ManagedApiCollection _appointedFormulas;

    private ManagedApiCollection _allAppointedFormulas;

    private ManagedApiCollection _appointedConcepts;

    private ManagedApiCollection _allAppointedConcepts;

    private ManagedApiCollection _effectiveAppointedConcepts;

    private ManagedApiCollection _concepts;

    private IConceptAppointer _superAppointer;

    private ManagedApiCollection _subAppointers;

    private bool _isReverseOrder;

    private ManagedApiCollection _viewpointGroups;

    private ManagedApiCollection _viewpoints;

    /// <summary>
    /// The parent fields use the RequestData overload without the ViewpointGroup argument, and
    /// SetValue matches them with Match(index) alone, unlike the interface-based members.
    /// </summary>
    private IViewpointCatalog _parentCatalog;

    private IViewpointGroup _parentGroup;

    private IHierarchicalTableSettings _tableSettings;

    /// <summary>
    /// One of the four fields GetValue can report; the object-reference fields are written by
    /// SetValue but never returned by GetValue.
    /// </summary>
    private bool _tableSettingsAreOverriddenForCurrentUser;

    private IUserTableSettings _tableSettingsForCurrentUser;

    private ManagedApiCollection _usersWithOwnTableSettings;

    /// <summary>
    /// Has no setup of its own: the metadata and object id go to BaseGroup, and every cache field
    /// keeps its default value until a request or a SetValue call fills it.
    /// </summary>
    public ViewpointGroup(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
    {
    }

    /// <inheritdoc />
    public IGroupSecurity Security =>
        RequestData(Meta.ViewpointGroup, Meta.IntfGroupWithSecurity.Security, ref _security);

    /// <inheritdoc />
    public string ClassId
    {
        // Passes the field by reference together with the ViewpointGroup metadata and the
        // interface member, so RequestData works on the same storage that SetValue writes and
        // GetValue reads.
        get => RequestData(Meta.ViewpointGroup, Meta.IntfAbleToHaveClassId.ClassId, ref _classId);
        // SendData receives both the field and the new value, so the remote write and the local
        // copy refer to one field.
        set => SendData(Meta.ViewpointGroup, Meta.IntfAbleToHaveClassId.ClassId, ref _classId, value);
    }

    /// <inheritdoc />
    public int IconCode
    {
        // Uses the same get and set pattern as ClassId, keyed by the icon member of the icon
        // interface.
        get => RequestData(Meta.ViewpointGroup, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode);
        set => SendData(Meta.ViewpointGroup, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode, value);
    }

    /// <summary>
    /// Explicit implementation that returns the group security typed as the broader structure
    /// security, so callers through either interface get the same object.
    /// </summary>
    IStructureSecurity IStructureItemWithSecurity.Security => Security;

    /// <inheritdoc />
    public IApiReadOnlyCollection<IAppointedFormula> AppointedFormulas =>
        EnsureManagedCollection<IAppointedFormula>(Meta.IntfFormulaAppointer.AppointedFormulas, ref _appointedFormulas);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IAppointedFormula> AllAppointedFormulas =>
        EnsureManagedCollection<IAppointedFormula>(Meta.IntfFormulaAppointer.AllAppointedFormulas, ref _allAppointedFormulas);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts =>
        EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts =>
        EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts =>
        EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IConcept> Concepts =>
        EnsureManagedCollection<IConcept>(Meta.IntfConceptAppointer.Concepts, ref _concepts);

    /// <inheritdoc />
    public IConceptAppointer SuperAppointer =>
        RequestData(Meta.ViewpointGroup, Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IConceptAppointer> SubAppointers =>
        EnsureManagedCollection<IConceptAppointer>(Meta.IntfConceptAppointer.SubAppointers, ref _subAppointers);

    /// <inheritdoc />
    public bool IsReverseOrder
    {
        // Ordering flag of the concept-appointer interface; like ClassId it also passes through
        // SetValue and GetValue, there as a boxed bool.
        get => RequestData(Meta.ViewpointGroup, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder);
        set => SendData(Meta.ViewpointGroup, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value);
    }

    /// <inheritdoc />
    public IApiReadOnlyCollection<IViewpointGroup> ViewpointGroups =>
        EnsureManagedCollection<IViewpointGroup>(Meta.IntfViewpointGroupOwner.ViewpointGroups, ref _viewpointGroups);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IViewpoint> Viewpoints =>
        EnsureManagedCollection<IViewpoint>(Meta.ViewpointGroup.Viewpoints, ref _viewpoints);

    /// <inheritdoc />
    public IViewpointCatalog ParentCatalog => RequestData(Meta.ViewpointGroup.ParentCatalog, ref _parentCatalog);

    /// <inheritdoc />
    public IViewpointGroup ParentGroup => RequestData(Meta.ViewpointGroup.ParentGroup, ref _parentGroup);

    /// <inheritdoc />
    public IHierarchicalTableSettings TableSettings =>
        RequestData(Meta.ViewpointGroup, Meta.IntfStructureItemWithTableSettings.TableSettings, ref _tableSettings);

    /// <inheritdoc />
    public bool TableSettingsAreOverriddenForCurrentUser
    {
        // Whether the current user's own table settings override the shared ones; it can be set,
        // and GetValue reports it.
        get => RequestData(Meta.ViewpointGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser);
        set => SendData(Meta.ViewpointGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser, value);
    }

    /// <inheritdoc />
    public IUserTableSettings TableSettingsForCurrentUser =>
        RequestData(Meta.ViewpointGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser, ref _tableSettingsForCurrentUser);

    /// <inheritdoc />
    public IApiReadOnlyCollection<IUser> UsersWithOwnTableSettings =>
        EnsureManagedCollection<IUser>(Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings, ref _usersWithOwnTableSettings);

    /// <inheritdoc />
    public IUserTableSettings GetTableSettingsForUser(IUser user) =>
        ProxyClient.Execute<IUserTableSettings, IViewpointGroup>(this, Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser, user);

    /// <inheritdoc />
    public IUserTableSettings CreateTableSettingsForUser(IUser user) =>
        ProxyClient.Execute<IUserTableSettings, IViewpointGroup>(this, Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser, user);

    /// <inheritdoc />
    public IViewpoint CreateViewpoint(string name, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent, Protection protection = Protection.None) =>
        ProxyClient.Execute<IViewpoint, IViewpointGroup>(this, Meta.ViewpointGroup.CreateViewpointByNameAndIdAndStorageTypeAndProtection, name, id, (byte)storageType, (byte)protection);

    /// <inheritdoc />
    public IViewpointGroup CopyTo(IViewpointGroupOwner groupOwner, string nameOfTheCopy, ClassificationCopyingOptions options = ClassificationCopyingOptions.None) =>
        ProxyClient.Execute<IViewpointGroup, IViewpointGroup>(this, Meta.ViewpointGroup.CopyToByGroupOwnerAndNameOfTheCopyAndOptions, groupOwner, nameOfTheCopy, (int)options);

    /// <inheritdoc />
    public IViewpointGroup CreateViewpointGroup(string name, int? iconCode = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent) =>
        ProxyClient.Execute<IViewpointGroup, IViewpointGroup>(this, Meta.ViewpointGroup.CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType, name, iconCode, id, (byte)storageType);

    /// <inheritdoc />
    public bool CanMoveTo(IViewpointGroupOwner groupOwner) =>
        ProxyClient.Execute<bool, IViewpointGroup>(this, Meta.ViewpointGroup.CanMoveToByGroupOwner, groupOwner);

    /// <inheritdoc />
    public void MoveTo(IViewpointGroupOwner groupOwner) =>
        ProxyClient.Execute<IViewpointGroup>(this, Meta.ViewpointGroup.MoveToByGroupOwner, groupOwner);

    /// <inheritdoc />
    public IAppointedConcept AddAppointedConcept(IConcept concept) =>
        ProxyClient.Execute<IAppointedConcept, IViewpointGroup>(this, Meta.IntfConceptAppointer.AddAppointedConceptByConcept, concept);

    /// <inheritdoc />
    public bool RemoveAppointedConcept(IConcept concept) =>
        ProxyClient.Execute<bool, IViewpointGroup>(this, Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept, concept);

    /// <inheritdoc />
    public bool RemoveConceptAndItsOwnRealizations(IConcept concept) =>
        ProxyClient.Execute<bool, IViewpointGroup>(this, Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept, concept);

    /// <inheritdoc />
    public IPropertyOwnerScope Except(IPropertyOwnerScope scope) =>
        DynamicPropertyOwnerScope.Create(
            ProxyClient, this, scope,
            Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);

    /// <inheritdoc />
    public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope) =>
        DynamicPropertyOwnerScope.Create(
            ProxyClient, this, scope,
            Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);

    /// <inheritdoc />
    public IPropertyOwnerScope Union(IPropertyOwnerScope scope) =>
        DynamicPropertyOwnerScope.Create(
            ProxyClient, this, scope,
            Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);

    /// <inheritdoc />
    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options) =>
        DynamicPropertyOwnerScope.Create(
            ProxyClient, this, scope,
            Meta.LinkedWithPropertyOwnerScope, options);

    /// <inheritdoc />
    public IEnumerable<T> GetEnumerable<T>()
        where T : class, IPropertyOwner
    {
        // Converts the requested CLR type to the API object type code once, up front, and the
        // factory below captures that code.
        var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
        // The server call sits inside the factory, so it runs when DirectEnumerable invokes the
        // factory rather than when this method returns; each run wraps a fresh data collection in
        // a new DirectEnumerator.
        return new DirectEnumerable<T>(() =>
            new DirectEnumerator<T>(ProxyClient,
                ProxyClient.ExecuteApiDataCollection<T, IViewpointGroup>(this,
                    Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType)));
    }

    /// <inheritdoc />
    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(
        bool simplify = false)
        where T : class, IPropertyOwner
    {
        // Unlike GetEnumerable, this passes the object type on without an int cast, and the
        // simplify flag goes straight to the items enumerator.
        var objectType = ProxyClient.GetApiObjectType(typeof(T));
        // The items enumerator is created inside the factory, so nothing is requested from the
        // server until DirectEnumerable invokes it.
        return new DirectEnumerable<IPropertyOwnerScopeItem>(() =>
            new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient,
                ProxyClient.CreatePropertyOwnerScopeItemsEnumerator
                    <IPropertyOwnerScopeItem>(this, simplify, objectType)));
    }

    /// <inheritdoc />
    public IAsyncOperation EvaluateFormulasAsync() =>
        ProxyClient.Execute<IAsyncOperation, IViewpointGroup>(this, Meta.IntfFormulaAppointer.EvaluateFormulasAsync);

    /// <inheritdoc />
    public void Delete() =>
        DeleteThis();

    /// <inheritdoc />
    public void RecalculateUniqueIdForInheritors() => ProxyClient.Execute<IViewpointGroup>(
        this, Meta.IntfAbleToHaveClassId.RecalculateUniqueIdForInheritors);

    /// <inheritdoc />
    public string GetEffectiveClassId() => ProxyClient.Execute<string, IViewpointGroup>(
        this, Meta.IntfAbleToHaveClassId.GetEffectiveClassId);

    /// <inheritdoc />
    public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula) =>
        ProxyClient.Execute<IAppointedFormula, IViewpointGroup>(this,
            Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula,
            formulaTargetQualifier,
            formula);

    /// <inheritdoc />
    public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula) =>
        ProxyClient.Execute<bool, IViewpointGroup>(this,
            Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula,
            formulaTargetQualifier,
            formula);

    /// <inheritdoc />
    public IAppointedConcept GetAppointedConcept(IConcept concept) => ProxyClient.Execute<IAppointedConcept, IViewpointGroup>(this,
        Meta.IntfConceptAppointer.GetAppointedConceptByConcept, concept);

    /// <inheritdoc />
    public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept) =>
        ProxyClient.Execute<IOverlappedAppointedConcept, IViewpointGroup>(this,
            Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept, appointedConcept);

    /// <inheritdoc />
    public bool Contains(IPropertyOwner propertyOwner) =>
        ProxyClient.Execute<bool, IViewpointGroup>(this,
            Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);

    /// <inheritdoc />
    public IApiReadOnlyCollection<T> ToCollection<T>()
        where T : class, IPropertyOwner
    {
        // Uses the same type code as GetEnumerable, but fetches the whole collection in one
        // ExecuteCollection call instead of deferring the request.
        var objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
        return ProxyClient.ExecuteCollection<T, IViewpointGroup>(this,
            Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
    }

    /// <summary>
    /// Stores an incoming value by metadata index and returns true when this class or its base
    /// handles the index; false tells the caller the index was not handled. The checks run in order
    /// and stop at the first match.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        // The base class goes first, so an index it handles is never tested against the group
        // mappings below.
        if (base.SetValue(index, value))
            return true;

        // Interface members are matched together with the ViewpointGroup metadata, while the
        // parent members further down match on the index alone.
        if (Meta.IntfGroupWithSecurity.Security.Match(Meta.ViewpointGroup, index))
        {
            // This is a direct cast, so a value of another type throws InvalidCastException
            // instead of making the method return false.
            _security = (IGroupSecurity)value;
            return true;
        }

        if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointGroup, index))
        {
            _classId = (string)value;
            return true;
        }

        if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.ViewpointGroup, index))
        {
            // Unboxing to int means a null value throws, and a boxed value of another numeric
            // type, such as a long, throws InvalidCastException.
            _iconCode = (int)value;
            return true;
        }

        // This second security entry writes the same field as the first, so whichever value
        // arrives last decides what both Security properties return.
        if (Meta.IntfStructureItemWithSecurity.Security.Match(Meta.ViewpointGroup, index))
        {
            _security = (IGroupSecurity)value;
            return true;
        }

        if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.ViewpointGroup, index))
        {
            _superAppointer = (IConceptAppointer)value;
            return true;
        }

        if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointGroup, index))
        {
            // Unboxing to bool throws on null, the same as the int case above.
            _isReverseOrder = (bool)value;
            return true;
        }

        // ParentCatalog and ParentGroup are members of ViewpointGroup itself, so Match takes only
        // the index here.
        if (Meta.ViewpointGroup.ParentCatalog.Match(index))
        {
            _parentCatalog = (IViewpointCatalog)value;
            return true;
        }

        if (Meta.ViewpointGroup.ParentGroup.Match(index))
        {
            _parentGroup = (IViewpointGroup)value;
            return true;
        }

        if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.ViewpointGroup, index))
        {
            // The hierarchical table settings object is cached here, but GetValue does not expose
            // it.
            _tableSettings = (IHierarchicalTableSettings)value;
            return true;
        }

        if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ViewpointGroup, index))
        {
            _tableSettingsAreOverriddenForCurrentUser = (bool)value;
            return true;
        }

        if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.ViewpointGroup, index))
        {
            _tableSettingsForCurrentUser = (IUserTableSettings)value;
            return true;
        }

        // Reached when nothing matched, for example for a collection member or an index unknown to
        // this class.
        return false;

    }

    /// <summary>
    /// Reads a field by index and returns true with its value on a match. Only ClassId, IconCode,
    /// IsReverseOrder and the table-override flag are reported here; other indices are left to the
    /// base class or end in false.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        // The base call must assign the out value, so if it and every check below fail, value
        // still holds whatever the base class set.
        if (base.GetValue(index, out value))
            return true;
            
        if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.ViewpointGroup, index))
        {
            value = _classId;
            return true;
        }

        if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.ViewpointGroup, index))
        {
            // The int and bool fields are boxed when stored into the out object.
            value = _iconCode;
            return true;
        }

        if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointGroup, index))
        {
            value = _isReverseOrder;
            return true;
        }

        if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ViewpointGroup, index))
        {
            value = _tableSettingsAreOverriddenForCurrentUser;
            return true;
        }
            
        // Security, the parents, the superappointer and the table settings objects fall through to
        // here even though SetValue stores them.
        return false;

    }
}
