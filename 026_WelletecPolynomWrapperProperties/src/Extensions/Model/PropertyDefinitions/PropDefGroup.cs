/*
 * Models a group node in the property definition tree. It holds nested groups from Data.ChildNodes
 * and property definitions from Data.Definitions, and both are exposed as model collections.
 * Catalog and ParentGroup are typed views over the base class's DefinitionCatalog and
 * BaseParentGroup. Child creation is handed to the package registry with this group as the parent.
 * CompleteCreate replays the base parent-change hooks. A data-level ParentNode change is raised
 * again under the wrapper's ParentGroup name.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
    public class PropDefGroup : DefinitionGroup, IPropDefGroup, IDeleteable
    {
        private readonly IPropertiesModelRegistry _registry;
        private WeakReference<IStoredCollectionMember<IPropertyDefinition>> _propertyDefinitionsMember;
        private WeakReference<IStoredCollectionMember<IPropDefGroup>> _propDefGroupsMember;

        public PropDefGroup(IPropDefGroupData data, IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager) : base(data, registry,
            subscriptionsManager)
        {
            _registry = registry;
        }

        public static string LocationClassId => nameof(PropDefGroupData);
        public static Engine.Runtimemodel.Interfaces.IRunTimeClass LocationDataRunTimeClass => PropDefGroupData.RunTimeClass();
                
        /// <summary>
        /// The base hooks run with the current parent as both the old and new value, then the
        /// after-hook runs. A freshly created group thus gets the same parent-change handling as an
        /// explicit reassignment.
        /// </summary>
        public void CompleteCreate()
        {
            BeforeSetValueParentNode(ParentGroup, ParentGroup);
            AfterSetValueParentNode(ParentGroup);
        }


        public IPropDefCatalog Catalog
        {
            // Reading casts the base catalog, and the cast throws if it is another catalog type.
            // Writing accepts only an IPropDefCatalog.
            get => (IPropDefCatalog)DefinitionCatalog;
            set => DefinitionCatalog = value;
        }

        public IPropDefGroup ParentGroup
        {
            // A null base parent casts to null, so a top-level group reports no ParentGroup.
            get => (IPropDefGroup)BaseParentGroup;
            set => BaseParentGroup = value;
        }

        /// <summary>
        /// The caching pattern matches PropDefGroups below, each with its own weak-reference field.
        /// </summary>
        public IModelCollection<IPropertyDefinition> PropertyDefinitions => MembersFactory
            .EnsureStoredCollectionMember(ref _propertyDefinitionsMember, Data.Definitions, this,
                nameof(PropertyDefinitions)).Collection;

        public IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, string name)
        {
            return _registry.PropertyDefinitionsPackageRegistry.CreatePropertyDefinitionCatalogNode(id, this, name);
        }

        public IPropDefGroup CreatePropertyDefinitionCatalogNode(string name)
        {
            return _registry.PropertyDefinitionsPackageRegistry.CreatePropertyDefinitionCatalogNode(this, name);
        }

        public override IBaseGroup CreateNode(string name)
        {
            return CreatePropertyDefinitionCatalogNode(name);
        }

        public IModelCollection<IPropDefGroup> PropDefGroups => MembersFactory
            .EnsureStoredCollectionMember(ref _propDefGroupsMember, Data.ChildNodes, this, nameof(PropDefGroups))
            .Collection;

        /// <summary>
        /// The base handles the member first. Listeners bound to ParentGroup are then notified as
        /// well, because they would never match the data member name ParentNode.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == nameof(Data.ParentNode))
            {
                OnPropertyChanged(nameof(ParentGroup));
            }
        }

        /// <summary>
        /// This is an explicit interface implementation, so Delete is reachable only through an
        /// IDeleteable reference and simply runs the base deletion.
        /// </summary>
        void IDeleteable.Delete()
        {
            base.Delete();
        }
    }
}
