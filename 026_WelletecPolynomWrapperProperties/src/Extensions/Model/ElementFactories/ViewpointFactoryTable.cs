/*
 * An abstract model object that acts as a concept appointer and as a property-owner scope over its
 * own rows. Concept appointing is forwarded to a behavior object, and scope set operations go to a
 * second behavior object. Both are built from the registry in the constructor. The rows are a
 * stored collection on the data object, and Realizers is a calculated collection derived from
 * those same rows. A new row is created through the registry and then realizes contracts for the
 * auto-appointed concepts, and scope queries return rows and their table property rows in separate
 * batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
public abstract class ViewpointFactoryTable : ModelObject, IViewpointFactoryTable
{
    /// <summary>
    /// Single source for the behavior factories, row creation, the object id generator and the
    /// query system used below.
    /// </summary>
    readonly IPropertiesModelRegistry _registry;

    readonly IConceptAppointerBehavior _conceptAppointerBehavior;

    readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;

    /// <summary>
    /// Held through a weak reference and handed by ref to EnsureCalculatedCollectionMember, which
    /// stores the member here for Realizers.
    /// </summary>
    WeakReference<ICalculatedCollectionMember<IPropertyOwner>>? _realizersMember;

    /// <summary>
    /// Filled the same way by EnsureStoredCollectionMember when ViewpointFactoryTableRows is first
    /// read.
    /// </summary>
    WeakReference<IStoredCollectionMember<IViewpointFactoryTableRow>>? _viewpointFactoryTableRowsMember;
    ModelObjectRightChangedEventProvider? _rightChangedEventProvider;

    public abstract IElementFactoryTableRow ElementFactoryTableRow { get; }


    //------------------------------------------------------------------------//

    protected IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

    /// <summary>
    /// _registry must be assigned before the two behavior lines, because both reach their factories
    /// through it; each behavior receives this object, so it can call back into the members
    /// declared here.
    /// </summary>
    public ViewpointFactoryTable(IViewpointFactoryTableData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
        _conceptAppointerBehavior = _registry.ConceptsPackageRegistry.ModelObjectsFactory
            .CreateConceptAppointerBehavior(this);
        _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.
            CreatePropertyValueOwnersScopeBehavior(this);
    }

    /// <summary>
    /// Hard cast of the base data: data of any other type would throw InvalidCastException here,
    /// and also in every member that reads Data.
    /// </summary>
    public new IViewpointFactoryTableData Data => (IViewpointFactoryTableData)base.Data;

    //Appointed Concept members
    public bool IsReverseOrder
    {
        get => _conceptAppointerBehavior.IsReverseOrder;
        set => _conceptAppointerBehavior.IsReverseOrder = value;
    }

    public IModelCollection<IAppointedConcept> AllAppointedConcepts
        => _conceptAppointerBehavior.AllAppointedConcepts;

    public IModelCollection<IAppointedConcept> AppointedConcepts
        => _conceptAppointerBehavior.AppointedConcepts;

    public IModelCollection<IConcept> Concepts => _conceptAppointerBehavior.Concepts;

    public IModelCollection<IAppointedConcept> CustomizedAppointedConcept
        => _conceptAppointerBehavior.CustomizedAppointedConcept;

    public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts
        => _conceptAppointerBehavior.EffectiveAppointedConcepts;

    public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData
        => _conceptAppointerBehavior.OverlappedAppointedConceptData;

    /// <summary>
    /// This appointer has no sub-appointers; together with the null SuperAppointer, it stands alone
    /// in any appointer hierarchy.
    /// </summary>
    public IModelCollection<IConceptAppointer> SubAppointers
        => GetEmptyCollection<IConceptAppointer>();

    /// <summary>
    /// Built on first access from DeriveRealizers and SubscribeRealizers, so the realizers are
    /// exactly the rows of this table.
    /// </summary>
    public IModelCollection<IPropertyOwner> Realizers => MembersFactory
        .EnsureCalculatedCollectionMember(ref _realizersMember, this, DeriveRealizers, SubscribeRealizers,
            nameof(Realizers))
        .Collection;

    public IRunTimeClass? RealizersRunTimeClass => null;

    public IConceptAppointer? SuperAppointer => null;

    /// <summary>
    /// Default overload: the concept is added with AutoAddToElements and Inheritable set, for
    /// example AddConcept(c) equals AddConcept(c, AutoAddToElements | Inheritable).
    /// </summary>
    public IAppointedConcept AddConcept(IConcept concept)
        => AddConcept(concept,
            AppointedConceptOptions.AutoAddToElements | AppointedConceptOptions.Inheritable);

    public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
        => _conceptAppointerBehavior.AddConcept(concept, options);

    public bool RemoveConcept(IConcept concept)
        => _conceptAppointerBehavior.RemoveConcept(concept);

    public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        => _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);

    public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
        => _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept);

    public void CustomizedAppointedConceptMove(int oldIndex, int index)
        => _conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index);

    public IEnumerable<IConcept> GetAutoAppointedConcepts()
        => _conceptAppointerBehavior.GetAutoAppointedConcepts();

    public IAppointedConcept EnsureRoleConcept(IConcept obj)
        => _conceptAppointerBehavior.EnsureRoleConcept(obj);

    public IAppointedConcept GetRoleConcept(IConcept obj)
        => _conceptAppointerBehavior.GetRoleConcept(obj);

    public bool RemoveRoleConcept(IConcept obj)
        => _conceptAppointerBehavior.RemoveRoleConcept(obj);

    public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
        => _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj);

    public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj)
        => _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj);

    public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
        => _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj);

    public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
        => _conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort);

    public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false)
        => _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, remove);

    public void MoveAppointedConcept(IAppointedConcept appointedConcept)
        => _conceptAppointerBehavior.MoveAppointedConcept(appointedConcept);

    public IList<IConcept> GetPredefinedConcepts()
        => _conceptAppointerBehavior.GetPredefinedConcepts();

    public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept)
        => _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept);

    public void AppointedConceptDataMove(int oldPosition, int newPosition)
        => _conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition);

    public IAppointedConcept GetAppointedConcept(IConcept concept)
        => _conceptAppointerBehavior.GetAppointedConcept(concept);

    /// <summary>
    /// Explicit interface member so that callers holding an IOwnerScope get the same data object as
    /// the typed Data property.
    /// </summary>
    IOwnerScopeData IOwnerScope.Data => Data;

    /// <summary>
    /// Called only from CreateViewpointFactoryTableRow; a null row or an empty set of
    /// auto-appointed concepts does nothing.
    /// </summary>
    private void RealizeContractsForViewpointFactoryTableRow(IViewpointFactoryTableRow viewpointFactoryTableRow)
    {
        if (viewpointFactoryTableRow is null)
            return;
        // Distinct keeps each concept to one realization, so auto-appointed concepts A, B, A
        // realize A and then B.
        var targets = GetAutoAppointedConcepts().Distinct().ToArray();
        if (!targets.Any())
            return;
        
        // The exception is passed on to the caller, so a failing contract is reported. The
        // contracts after the failing one are then not realized.
        foreach (var target in targets)
            viewpointFactoryTableRow.RealizeContract(target);
    }


    private IObjectIdGenerator ObjectIdGenerator => _registry.CommonModelRegistry.ObjectIdGenerator;

    public void OnAppointedConceptChangedRecursive() { }

    public void OnAppointedConceptChanged() { }
    public void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept) { }

    /// <summary>
    /// Backed by Data.ViewpointFactoryTableRows; Realizers, GetScopeItems and
    /// ContainsPropertyValueOwner all read rows through this property.
    /// </summary>
    public IModelCollection<IViewpointFactoryTableRow> ViewpointFactoryTableRows => MembersFactory.
        EnsureStoredCollectionMember(ref _viewpointFactoryTableRowsMember, Data.ViewpointFactoryTableRows, this,
            nameof(ViewpointFactoryTableRows))
        .Collection;

    /// <summary>
    /// Deletion is carried out entirely by the data object.
    /// </summary>
    public void Delete() => Data.PrivateDelete();

    #region IAbleToHaveId

    /// <summary>
    /// Id is stored on the data object, reached through a cast to IAbleToHaveIdData.
    /// </summary>
    public Guid Id { get => ((IAbleToHaveIdData)Data).Id; set => ((IAbleToHaveIdData)Data).Id = value; }

    #endregion

    IConceptAppointerData IConceptAppointer.Data => Data;

    /// <summary>
    /// Fixed answers for this type: unordered, no extra data, and FastContains reported as true.
    /// </summary>
    public bool IsOrdered => false;

    public bool HasExtraData => false;

    public bool FastContains => true;

    /// <summary>
    /// The row is created first and then realizes contracts; if a contract throws, the exception
    /// reaches the caller after the row already exists, and the row is not returned.
    /// </summary>
    public IViewpointFactoryTableRow CreateViewpointFactoryTableRow()
    {
        var viewpointFactoryTableRow = _registry.ElementFactoriesPackageRegistry.CreateViewpointFactoryTableRow(this);

        RealizeContractsForViewpointFactoryTableRow(viewpointFactoryTableRow);

        return viewpointFactoryTableRow;
    }

    //Properties Unit
    public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
        => _propertyValueOwnersScopeBehavior.Intersect(inputScope);

    public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope) 
        => _propertyValueOwnersScopeBehavior.Except(inputScope);

    public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
        => _propertyValueOwnersScopeBehavior.Union(inputScope);

    public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
        => _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);

    /// <summary>
    /// Contracts are not computed here; the query system is asked with this table as the argument.
    /// </summary>
    public IList<IContract> GetScopeContracts() 
        => _registry.QueriesSystem.RequestViewpointFactoryTableScopeContracts(this);

    /// <summary>
    /// Iterator method: nothing runs until the result is enumerated, and each branch is checked
    /// lazily in turn. For an interface type both branches run, so the row batch comes first and
    /// the table property row batches follow.
    /// </summary>
    public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation? scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        var ownerType = new PropertyOwnerType(typeof(T));
        // Only the row branch fills this set; Where(t => outScopeItems.Add(t)) passes an item only
        // the first time an equal item is seen.
        var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

        if (ownerType.IsInterface || ownerType.IsViewpointFactoryTableRow)
        {
            // ToList forces the Where, so the set is filled before the batch is yielded.
            var viewpointFactoryTableRowItems = ViewpointFactoryTableRows
                .Select(t => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(t, ObjectIdGenerator))
                .Where(t => outScopeItems.Add(t))
                .ToList();
            // Empty batches are never yielded, so a table with no rows yields nothing from this
            // branch.
            if (viewpointFactoryTableRowItems.Count > 0)
                yield return viewpointFactoryTableRowItems;
        }

        if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
        {
            // The rows are the property owners whose table property rows are collected, first
            // those assigned by concept and then those assigned directly.
            var propertyOwners = ViewpointFactoryTableRows;

            foreach (var result in
                     _propertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(propertyOwners))
            {
                if (result.Count > 0)
                    yield return result;
            }

            foreach (var result in
                     _propertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(propertyOwners))
            {
                if (result.Count > 0)
                    yield return result;
            }
        }
    }

    public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
        => _propertyValueOwnersScopeBehavior
            .GetEnumerable<T>(scopeTemporaryCacheInformation);

    /// <summary>
    /// Convenience overload that starts with a fresh ScopeTemporaryCacheInformation on each call.
    /// </summary>
    public IEnumerable<T> GetEnumerable<T>()
        where T : class, IPropertyOwner
        => GetEnumerable<T>(new ScopeTemporaryCacheInformation());

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        => _propertyValueOwnersScopeBehavior
            .GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);

    /// <summary>
    /// Same pattern: simplify defaults to false, and a fresh cache object is passed.
    /// </summary>
    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
        where T : class, IPropertyOwner
        => GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());

    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
        => _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);

    /// <summary>
    /// The cache argument is not used; the filter runs lazily over scopeItems through
    /// ContainsPropertyValueOwner.
    /// </summary>
    public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
    }

    /// <summary>
    /// A row is contained if it is in this table's rows, and a table property row is judged by its
    /// Owner. The check walks up recursively, so a table property row nested under another one that
    /// belongs to a row here is also contained.
    /// </summary>
    private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
    {
        switch (propValueOwner)
        {
            case IViewpointFactoryTableRow viewpointFactoryTableRow:
                return ViewpointFactoryTableRows.Contains(viewpointFactoryTableRow);
            case ITablePropertyRow tablePropertyRow:
                return ContainsPropertyValueOwner(tablePropertyRow.Owner);
        }

        // Owners of any other type are never in this scope.
        return false;
    }

    /// <summary>
    /// Unlike the collection overload above, single-owner checks go to the scope behavior rather
    /// than to ContainsPropertyValueOwner.
    /// </summary>
    public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation? scopeTemporaryCacheInformation)
        => _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);

    /// <summary>
    /// Same convenience pattern: a fresh cache object on each call.
    /// </summary>
    public bool Contains(IPropertyOwner propertyOwner)
        => Contains(propertyOwner, new ScopeTemporaryCacheInformation());

    public void Traverse(int level)
        => _propertyValueOwnersScopeBehavior.Traverse(level);

    /// <summary>
    /// Counting and identifier lookup are left to concrete subclasses.
    /// </summary>
    public abstract int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where TPropertyOwner : IPropertyOwner;

    public abstract IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(
        ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>>? cache,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner;

    /// <summary>
    /// Default gives no right; subclasses may override.
    /// </summary>
    public virtual Right? CalculateRight()
    {
        return null;
    }

    /// <summary>
    /// Realizers mirrors the rows, and the row collection also serves as the publisher, so the
    /// calculated member can follow changes to the rows.
    /// </summary>
    private IEnumerable<IPropertyOwner> DeriveRealizers() => ViewpointFactoryTableRows;

    private IPublisher SubscribeRealizers() => ViewpointFactoryTableRows;
}
}
