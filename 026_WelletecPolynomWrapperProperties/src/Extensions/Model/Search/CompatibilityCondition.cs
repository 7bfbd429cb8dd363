/*
 * Matches property owners by delegating to an inner search condition built from this condition's
 * enabled comparing conditions. Subclasses supply the inner condition for each comparing
 * definition end through GetConditionBy, add their own change publishers through
 * SubscribeCustomConditionOverride, and create missing comparing conditions through
 * EnsureComparingCondition. The inner scope is a lazily created calculated member, paired with the
 * publishers that SubscribeInnerOwnerScope lists. Count, scope item and containment queries all
 * forward to that scope and give zero or empty results when it is null. CompleteCreate ensures one
 * comparing condition per definition and then enables every one of them.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

using Welletec.Polynom.Engine.Core.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Common.Subscriptions;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

public abstract class CompatibilityCondition : CustomCondition, ICompatibilityCondition
{
    /// <summary>
    /// Holds the stored collection member behind ComparingConditions; passed by ref so
    /// EnsureStoredCollectionMember can fill it on first use and keep it for later reads.
    /// </summary>
    WeakReference<IStoredCollectionMember<IComparingCondition>> _comparingConditionsMember;

    /// <inheritdoc/>
    public ICompatibilityConditionData Data => (ICompatibilityConditionData)base.Data;

    /// <inheritdoc/>
    public ILinkDefinitionEnd LinkDefinitionEnd => Registry
        .LinksPackageRegistry
        .ModelObjectsFactory
        .CreateLinkDefinitionEnd(Data.LinkDefinitionEnd);

    /// <inheritdoc/>
    public IModelCollection<IComparingCondition> ComparingConditions => MembersFactory
        .EnsureStoredCollectionMember(ref _comparingConditionsMember, Data.ComparingCondition, this, nameof(ComparingConditions))
        ?.Collection;

    /// <inheritdoc/>
    public void EnsureAbsentComparingConditions()
    {
        // Asks the subclass to ensure one comparing condition for each definition of the link
        // definition; how an existing one is treated is up to the override.
        foreach (var comparingConditionDefinition in LinkDefinitionEnd.Definition.ComparingConditionDefinitions)
        {
            EnsureComparingCondition(comparingConditionDefinition);
        }
    }

    /// <summary>
    /// Dinamically calculated scope for current inner condition
    /// </summary>
    ICalculatedMember<IPropertyOwnerScope> _innerOwnerScope;

    /// <summary>
    /// Dinamically calculated scope for current inner condition
    /// </summary>
    protected IPropertyOwnerScope InnerOwnerScope
    {
        get
        {
            // The calculated member is created on the first read only, and later reads reuse it;
            // its value comes from DeriveInnerOwnerScope.
            if (_innerOwnerScope == null)
            {
                _innerOwnerScope = MembersFactory.CreateCalculatedMemberWeakObject<IPropertyOwnerScope>(
                    this, DeriveInnerOwnerScope, nameof (InnerOwnerScope), SubscribeInnerOwnerScope);
            }
            return _innerOwnerScope.Value;
        }
    }

    /// <summary>
    /// The inner conditions are transient objects made when a search first reads its results,
    /// mostly outside the caller's transaction: then in a transaction of their own.
    /// </summary>
    IPropertyOwnerScope DeriveInnerOwnerScope()
    {
        var transactions = Registry.WrappersData.TransactionManager;
        // When the caller already has an active transaction, the scope is derived inside it and
        // nothing is committed here.
        if (transactions.GetActiveTransaction() != null)
            return DeriveInnerOwnerScopeInTransaction();
        // Otherwise a transaction is opened just for the derivation and committed once the scope
        // is built.
        transactions.StartTransaction();
        try
        {
            var scope = DeriveInnerOwnerScopeInTransaction();
            transactions.CommitTransaction();
            return scope;
        }
        catch
        {
            // On any failure the private transaction is rolled back and the exception is rethrown
            // unchanged.
            transactions.RollbackTransaction();
            throw;
        }
    }

    IPropertyOwnerScope DeriveInnerOwnerScopeInTransaction()
    {
        ICustomCondition innerCondition;
        var innerCustomConditions = new List<ICustomCondition>();
        // Only enabled comparing conditions contribute; disabled ones are skipped entirely.
        foreach (IComparingCondition comparingCondition in ComparingConditions.Where(condition => condition.IsEnabled))
        {
            ICustomCondition innerCustomCondition = GetConditionBy(comparingCondition.ComparingConditionDefinitionEnd);
            // If any enabled comparing condition has no inner condition, the whole scope is null,
            // so GetCount returns 0 and the other queries return empty results.
            if (innerCustomCondition == null)
            {
                return null;
            }
            innerCustomConditions.Add(innerCustomCondition);
        }

        innerCustomConditions = innerCustomConditions.Where(condition => condition != null).ToList();

        // With zero conditions innerCondition stays null; with one it is used directly; with, say,
        // three they go into a transient complex condition.
        if (innerCustomConditions.Count <= 1)
        {
            innerCondition = innerCustomConditions.FirstOrDefault();
        }
        else
        {
            var complexCondition = Registry.SearchPackageRegistry.CreateComplexCondition(CoreObjectStorageType.Transient);
            innerCondition = complexCondition;
            // The complex condition is flagged IntersectionType true before the inner conditions
            // are added to it.
            complexCondition.IntersectionType = true;
            foreach (ICustomCondition innerCustomCondition in innerCustomConditions)
            {
                complexCondition.AddCondition(innerCustomCondition);
            }
        }

        IPropertyOwnerScope scopeOfCompatibilitionCondition = LinkDefinitionEnd
            .FinalScope;
        // Restricts the inner condition to the link definition end's final scope; the
        // null-conditional call leaves a null result when there were no enabled conditions.
        innerCondition?.SetIntersectScope(scopeOfCompatibilitionCondition);

        return innerCondition;
    }

    IList<IPublisher> SubscribeInnerOwnerScope()
    {
        // The publishers cover every input of the derivation: the collection itself, each
        // condition's IsEnabled, the subclass publishers for each definition end, and the link
        // end's FinalScope. All comparing conditions are listed, not just enabled ones, so
        // enabling a condition is also covered.
        var publishers = new List<IPublisher> { ComparingConditions };
        publishers.AddRange(ComparingConditions.Select(condition => new MemberProxy(condition, nameof(condition.IsEnabled))));
        foreach (IComparingCondition comparingCondition in ComparingConditions)
        {
            publishers.AddRange(SubscribeCustomConditionOverride(comparingCondition.ComparingConditionDefinitionEnd));
        }
        publishers.Add(new MemberProxy(LinkDefinitionEnd, nameof(LinkDefinitionEnd.FinalScope)));

        return publishers;
    }

    /// <inheritdoc/>
    public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) =>
        InnerOwnerScope?.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation) ?? 0;

    /// <inheritdoc/>
    public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) =>
        InnerOwnerScope?.GetScopeItems<T>(scopeTemporaryCacheInformation) ?? Array.Empty<IList<IPropertyOwnerScopeItem>>();

    /// <inheritdoc/>
    public override IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) =>
        InnerOwnerScope?.Contains(scopeItems, scopeTemporaryCacheInformation) ?? Array.Empty<IPropertyOwnerScopeItem>();

    /// <inheritdoc/>
    protected abstract void EnsureComparingCondition(IComparingConditionDefinition comparingConditionDefinition);

    /// <inheritdoc/>
    protected CompatibilityCondition(
        ICompatibilityConditionData data,
        IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager) :
        base(data, registry, subscriptionsManager)
    { }

    /// <summary>
    /// Overriden to support internal conditions
    /// </summary>
    protected abstract IEnumerable<IPublisher> SubscribeCustomConditionOverride(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd);

    /// <summary>
    /// Overriden to support internal conditions
    /// </summary>
    protected abstract ICustomCondition GetConditionBy(IComparingConditionDefinitionEnd comparingConditionDefinitionEnd);

    /// <inheritdoc/>
    public void CompleteCreate()
    {
        // The ensure step runs first, so newly created comparing conditions are enabled too, along
        // with any that already existed.
        EnsureAbsentComparingConditions();
        foreach (IComparingCondition comparingCondition in ComparingConditions)
        {
            comparingCondition.IsEnabled = true;
        }
    }
}
