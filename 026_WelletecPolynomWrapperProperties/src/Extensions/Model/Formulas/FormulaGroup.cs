/*
 * Wraps a formula-group data object as a catalog node that can hold formulas and child groups,
 * recasting the base group's catalog, parent and data to their formula-specific types. Child
 * groups are created through the formulas package registry with this group as their parent. The
 * Formulas and FormulaGroups collections are built on first access by the members factory and
 * cached behind weak references. Rights are read from the definitions-security object, and the
 * first CalculateRight call subscribes to that object so rights changes can be reported.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
public class FormulaGroup : BaseGroup, IFormulaGroup
{
    private readonly IPropertiesModelRegistry _registry;
    private WeakReference<IStoredCollectionMember<IFormula>> _formulasMember;
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
    private WeakReference<IStoredCollectionMember<IFormulaGroup>> _formulaGroupsMember;
    /// <summary>
    /// The base class receives the common model registry, while the properties registry is kept for
    /// package-registry and definitions-security access.
    /// </summary>
    public FormulaGroup(IFormulaGroupData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry.CommonModelRegistry, subscriptionsManager) => _registry = registry;
    public IFormulaCatalog Catalog
    {
        get => (IFormulaCatalog)BaseCatalog;
        set => BaseCatalog = value;
    }
    public IFormulaGroup ParentGroup
    {
        get => (IFormulaGroup)BaseParentGroup;
        set => BaseParentGroup = value;
    }
    public IFormulaGroup CreateFormulaGroup(string name)
    {
        return _registry.FormulasPackageRegistry.CreateFormulaCatalogNode(this, name);
    }
    public IFormulaGroup CreateFormulaGroup(Guid id, string name)
    {
        return _registry.FormulasPackageRegistry.CreateFormulaCatalogNode(id, this, name);
    }
    public new IFormulaGroupData Data => (IFormulaGroupData)base.Data;
    /// <summary>
    /// Runs the before-set and after-set parent-node hooks, in that order, with the current parent
    /// passed as both arguments, so the handling tied to a parent assignment also runs for a parent
    /// the group already holds.
    /// </summary>
    public void CompleteCreate()
    {
        BeforeSetValueParentNode(BaseParentGroup, BaseParentGroup);
        AfterSetValueParentNode(BaseParentGroup);
    }
    /// <summary>
    /// Routes the base class's generic node creation to CreateFormulaGroup, so every node created
    /// through the base API is a formula group parented to this one.
    /// </summary>
    public override IBaseGroup CreateNode(string name)
    {
        return CreateFormulaGroup(name);
    }
    /// <summary>
    /// The field is passed by ref so the stored collection member is created once and reused while
    /// the weak reference still holds it.
    /// </summary>
    public IModelCollection<IFormula> Formulas => MembersFactory.EnsureStoredCollectionMember(ref _formulasMember, Data.Formulas, this, "Formulas").Collection;
    /// <summary>
    /// The subscription is made only on the first call, because the provider field is null only
    /// then. The returned right may be null.
    /// </summary>
    public Right? CalculateRight()
    {
        if (_rightChangedEventProvider == null)
        {
            _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
            _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
        }
        return _registry.DefinitionsSecurity.Data.Right;
    }
    public IModelCollection<IFormulaGroup> FormulaGroups => MembersFactory.EnsureStoredCollectionMember(ref _formulaGroupsMember, Data.ChildNodes, this, "FormulaGroups").Collection;
    /// <summary>
    /// ParentGroup wraps the data's ParentNode, so a ParentNode change is also reported under the
    /// wrapper's property name.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        if (memberName == "ParentNode")
        {
            OnPropertyChanged("ParentGroup");
        }
    }
    /// <summary>
    /// The explicit interface implementation routes IDeleteable.Delete to the base group's
    /// deletion.
    /// </summary>
    void IDeleteable.Delete()
    {
        base.Delete();
    }
}
