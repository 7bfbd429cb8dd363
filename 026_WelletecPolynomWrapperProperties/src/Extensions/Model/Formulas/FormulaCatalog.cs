/*
 * Acts as the root catalog for formula groups. Node creation is routed to the formulas package
 * registry, FormulaGroups wraps the data's root nodes, and CompleteCreate gives a new catalog its
 * resource name. Its right is read from the same shared DefinitionsSecurity data as formulas.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using System;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Concurrency.Package;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

    public class FormulaCatalog :
        BaseCatalog,
        IFormulaCatalog, IInNeedToCompleteCreate
    {
        private readonly IPropertiesModelRegistry _registry;

        #region Constructor

        public FormulaCatalog(IFormulaCatalogData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry.CommonModelRegistry, subscriptionsManager)
        {
            _registry = registry;
        }

        #endregion

        #region IFormulaCatalog Members Implementation

        public new IFormulaCatalogData Data => (IFormulaCatalogData)base.Data;

        public IFormulaGroup CreateFormulaGroup(string name)
        {
            // The registry creates the node under this catalog; the overload with id creates it
            // with the given identifier.
            return _registry.FormulasPackageRegistry.CreateFormulaCatalogNode(this, name);
        }

        public IFormulaGroup CreateFormulaGroup(Guid id, string name)
        {
            return _registry.FormulasPackageRegistry.CreateFormulaCatalogNode(id, this, name);
        }

        /// <summary>
        /// Generic node creation from BaseCatalog always yields a formula group here.
        /// </summary>
        public override IBaseGroup CreateNode(string name)
        {
            return CreateFormulaGroup(name);
        }

        #endregion

        #region IObjectWithCalculatableRight Members Implementation

        private ModelObjectRightChangedEventProvider _rightChangedEventProvider = null;
        /// <summary>
        /// The event provider is created and subscribed on the first call only; every call returns
        /// the shared security right.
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
        #endregion

        #region IFormulaGroupOwner Members Implementation

        private WeakReference<IStoredCollectionMember<IFormulaGroup>> _formulaGroupsMember;

        /// <summary>
        /// The groups come from Data.RootNodes, so only top-level nodes appear here.
        /// </summary>
        public IModelCollection<IFormulaGroup> FormulaGroups => MembersFactory
            .EnsureStoredCollectionMember<IBaseGroupData, IFormulaGroup>(
            ref _formulaGroupsMember, Data.RootNodes, this, "FormulaGroups").Collection;

        #endregion

        #region Implementation of IInNeedToCompleteCreate

        public void CompleteCreate()
        {
            // Called after creation to set the catalog's display name from string resources,
            // replacing any name set earlier.
            Data.Name = Wrapper.Properties.StringResources.FormulaCatalog;
        }

        #endregion

    }
}
