/*
 * Wraps a viewpoint catalog data object (IViewpointCatalogData) as a model object and exposes it
 * through many interfaces: structure hierarchy, concept and formula appointment, table settings,
 * security, class ids and property-owner scopes. Most interface members forward to behavior
 * objects that the constructor builds from the package registries, usually passing this catalog as
 * owner. Other members read or write the data object directly and wrap each result through a
 * registry's model objects factory. Derived values are built lazily through MembersFactory, from a
 * calculation delegate and, for many, a delegate returning the IPublisher objects they subscribe
 * to. ProcessMemberChangedEvent turns data member changes into property-change notifications, and
 * a new catalog gets its name, class id, table settings and security only when CompleteCreate
 * runs.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Common.Cache;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Core.Entity.Search;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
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
    using Welletec.Polynom.Wrapper.Security;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

    public class ViewpointCatalog : BaseCatalog,
        IViewpointCatalog,
        IConceptAppointer,
        IFormulaAppointer,
        IStructureItemWithTableSettings,
        IAbleToHaveClassId,
        IPropertyOwnerScope,
        ILocateableApiObject,
        IStructureItemWithSecurity,
        ICatalogWithSecurity,
        IStructureItem,
        IInNeedToCompleteCreate
    {
        #region Инкапсулированные заместители

        /// <summary>
        /// Behavior objects are created once in the constructor and never replaced; most interface
        /// members below forward straight to one of them.
        /// </summary>
        private readonly IAbleToHaveClassIdBehavior _ableToHaveClassIdBehavior;

        private readonly IConceptAppointerBehavior _conceptAppointerBehavior;

        private readonly IFormulaAppointerBehavior _formulaAppointerBehavior;

        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;

        private readonly IStructureItemWithCustomizableTableBehavior _structureItemWithCustomizableTableBehavior;

        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

        private readonly IStructureItemBehavior _structureItemBehavior;

        #endregion

        /// <summary>
        /// Source of every package registry used here: model objects factories, the members
        /// factory, the queries system and the sequence store.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// The base class receives the common model registry, while this class keeps the full
        /// properties registry for its own lookups.
        /// </summary>
        public ViewpointCatalog(
            IViewpointCatalogData data,
            IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager)
            : base(data, registry.CommonModelRegistry, subscriptionsManager)
        {
            // Must be assigned before the behavior lines below, because each of them reads
            // _registry.
            _registry = registry;
            _conceptAppointerBehavior = _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptAppointerBehavior(this);
            _formulaAppointerBehavior = _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateFormulaAppointerBehavior(this);
            _structureItemWithCustomizableTableBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateStructureItemWithCustomizableTableBehavior(this);
            // This behavior is created without an owner, so RecalculateUniqueIdForInheritors and
            // GetEffectiveClassId pass this catalog on each call instead.
            _ableToHaveClassIdBehavior = _registry.ClassIdsPackageRegistry.ModelObjectsFactory.CreateAbleToHaveClassIdBehavior();
            _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
            _structureItemBehavior = _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStructureItemBehavior(this);
        }

        /// <summary>
        /// Fixed location class id, matching the name of the data class whose run-time class
        /// LocationDataRunTimeClass returns.
        /// </summary>
        public static string LocationClassId
        {
            get { return "ViewpointCatalogData"; }
        }

        public static IRunTimeClass LocationDataRunTimeClass
        {
            get { return ViewpointCatalogData.RunTimeClass(); }
        }

        /// <summary>
        /// Hides the base Data with a typed view; the cast holds because the constructor only
        /// accepts IViewpointCatalogData.
        /// </summary>
        public new IViewpointCatalogData Data
        {
            get { return (IViewpointCatalogData)base.Data; }
        }

        #region ParentStructureItem

        /// <summary>
        /// Created on first read of ParentStructureItem and reused afterwards.
        /// </summary>
        private ICalculatedMember<IStructureItem> _parentStructureItemMember;

        public IStructureItem ParentStructureItem
        {
            // The ?? assignment builds the calculated member only once; later reads just take its
            // Value.
            get { return (_parentStructureItemMember ?? (_parentStructureItemMember = MembersFactory.CreateCalculatedMemberWeakModelObject(
                        this, 
                        CalculateParentStructureItem, 
                        SubscribeParentStructureItem, 
                        "ParentStructureItem"))).Value; }
        }

		/// <summary>
		/// The parent in the structure is the catalog's standard reference.
		/// </summary>
		private IStructureItem CalculateParentStructureItem()
        {
            return Reference;
        }

		/// <summary>
		/// Subscribes to the Reference member, so the parent is derived again when the reference
		/// changes.
		/// </summary>
		private IList<IPublisher> SubscribeParentStructureItem()
        {
	        return
	        [
		        new MemberProxy(this, "Reference")
	        ];
        }

        #endregion

        #region ChildStructureItems

        /// <summary>
        /// Held through a WeakReference passed by ref, so the members factory can store a new
        /// member in this field.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IStructureItem>> _childStructureItemsMember;

        public IModelCollection<IStructureItem> ChildStructureItems
        {
            // Children of the catalog are exactly its root groups; see
            // CalculateChildStructureItems.
            get { return _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(
                        ref _childStructureItemsMember, 
                        this, 
                        CalculateChildStructureItems, 
                        GetPublishersChildStructureItems, 
                        "ChildStructureItems").Collection; }
        }

        #endregion

		#region AllChildStructureItems

		private WeakReference<ICalculatedCollectionMember<IStructureItem>> _allChildStructureItemsMember;

		/// <summary>
		/// Flattens the whole group tree below the catalog, in the order given by
		/// CalculateAllChildStructureItems.
		/// </summary>
		public IModelCollection<IStructureItem> AllChildStructureItems
		{
			get { return MembersFactory.EnsureCalculatedCollectionMember(
						ref _allChildStructureItemsMember, 
						this, 
						CalculateAllChildStructureItems, 
						GetPublishersAllChildStructureItems, 
						"AllChildStructureItems").Collection; }
		}

		#endregion

        /// <summary>
        /// Forwarded to the structure item behavior rather than calculated in this class.
        /// </summary>
        public IModelCollection<IStructureItem> AllParentStructureItems
        {
            get { return _structureItemBehavior.AllParentStructureItems; }
        }

        #region Calculated members

        /// <summary>
        /// Расчет. Все элементы структуры-потомки.
        /// </summary>
        private IEnumerable<IStructureItem> CalculateAllChildStructureItems()
	        {
		        // Depth-first walk that yields each child followed by its descendants. With root
		        // groups A and B, the result is A, A's descendants, B, then B's descendants.
		        foreach (var childStructureItem in ChildStructureItems)
	        {
                yield return childStructureItem;
                // Recurses through each child's own AllChildStructureItems, so the depth of the
                // walk follows the depth of the group tree.
                foreach (var descendantStructureItem in childStructureItem.AllChildStructureItems)
		        {
			        yield return descendantStructureItem;
		        }
	        }
        }

		/// <summary>
		/// Получить издателей подписки для AllChildStructureItems
		/// </summary>
		/// <returns>IList{IPublisher}</returns>
		private IList<IPublisher> GetPublishersAllChildStructureItems()
	        {
		        // Publishers are the direct children plus each child's AllChildStructureItems, so
		        // a change at any depth reaches this member. With two root groups the list holds
		        // three publishers: ChildStructureItems and the two descendant collections.
		        var result = new List<IPublisher>
		        {
			        ChildStructureItems
		        };
		        // The list is built from the children present when publishers are requested.
		        foreach (var childStructureItem in ChildStructureItems)
		        {
					result.Add(childStructureItem.AllChildStructureItems);
		        }

		        return result;
	        }

		/// <summary>
		/// Расчет. Все элементы структуры-дочерние.
		/// </summary>
		private IEnumerable<IStructureItem> CalculateChildStructureItems()
		{
			// RootGroups is a collection of IViewpointGroup, returned here as a sequence of
			// IStructureItem.
			return
				RootGroups;
		}

		/// <summary>
		/// Получить издателей подписки для ChildStructureItems
		/// </summary>
		/// <returns>IList{IPublisher}</returns>
		private IList<IPublisher> GetPublishersChildStructureItems()
		{
			// The RootGroups collection itself is the only publisher for the direct children.
			return new List<IPublisher>
			       {
				       RootGroups
			       };
		}

		#endregion

		/// <summary>
		/// Проверяет является ли элемент структуры вложенным.
		/// </summary>
		/// <param name="structureItem">Элемент структуры для проверки.</param>
		/// <returns>True если элемент структуры вложенный, иначе False.</returns>
		public bool IsSubFor(IStructureItem structureItem)
        {
            // Any IAllStandardReferences object counts as a container of this catalog, whatever
            // its contents.
            if (structureItem is IAllStandardReferences)
            {
                return true;
            }

            // Otherwise the item counts only if it is an IReference equal under == to this
            // catalog's Reference; null and every other type fall through to false.
            var ownerReference = structureItem as IReference;
            if (ownerReference != null && ownerReference == Reference)
            {
                return true;
            }

            return false;
        }

        #region Реализация IConceptAppointer

        IConceptAppointerData IConceptAppointer.Data
        {
            get { return Data; }
        }

        /// <summary>
        /// ProcessMemberChangedEvent raises IsReverseOrder when the data member "ReverseHierarchy"
        /// changes.
        /// </summary>
        public bool IsReverseOrder
        {
            get { return _conceptAppointerBehavior.IsReverseOrder; }
            set { _conceptAppointerBehavior.IsReverseOrder = value; }
        }

        /// <summary>
        /// Maps onto the catalog-specific flag of the table behavior, not a generic structure item
        /// flag.
        /// </summary>
        public bool TableSettingsAreOverriddenForCurrentUser
        {
            get { return _structureItemWithCustomizableTableBehavior.CatalogTableSettingsAreOverridedForCurrentUser; }
            set { _structureItemWithCustomizableTableBehavior.CatalogTableSettingsAreOverridedForCurrentUser = value; }
        }

        #endregion

        #region Реализация IAbleToHaveClassId

        public string ClassId
        {
            get { return ((IAbleToHaveClassIdData)Data).ClassId; }
            // The value is passed through ValidateClassId first, and whatever that returns is what
            // gets stored in the data object.
            set { ((IAbleToHaveClassIdData)Data).ClassId = BeforeSetValueClassId(value); }
        }
        
		public IModelCollection<IAppointedConcept> AllAppointedConcepts
		{
			get { return _conceptAppointerBehavior.AllAppointedConcepts;}
		}

		#endregion

		#region Реализация IFormulaAppointer

		/// <summary>
		/// Both table-settings members are created on first read and built without a publisher
		/// delegate.
		/// </summary>
		private ICalculatedMember<ICustomTableSettings> _customTableSettingsMember;

		private ICalculatedMember<IHierarchicalTableSettings> _tableSettingsMember;

		IFormulaAppointerData IFormulaAppointer.Data
        {
            get { return Data; }
        }

        public IModelCollection<IAppointedFormula> AllAppointedFormulas
        {
            // Both the calculation and the subscription list for this collection come from the
            // formula behavior.
            get { return MembersFactory.EnsureCalculatedCollectionMember(
                        ref _allAppointedFormulasMember, 
                        this, 
                        DeriveAllAppointedFormulas, 
                        SubscribeAllAppointedFormulas, 
                        "AllAppointedFormulas").Collection; }
        }

        IStructureItemWithSecurityData IStructureItemWithSecurity.Data
        {
            get { return Data; }
        }

        ICatalogWithSecurityData ICatalogWithSecurity.Data
        {
            get { return Data; }
        }

        /// <summary>
        /// A catalog reports no security parents: this collection is empty and
        /// ParentStructureItemWithSecurity is null.
        /// </summary>
        public IModelCollection<IStructureItemWithSecurity> AllParentItems
        {
            get { return GetEmptyCollection<IStructureItemWithSecurity>(); }
        }
        
		public IModelCollection<IAppointedConcept> AppointedConcepts
		{
			get { return _conceptAppointerBehavior.AppointedConcepts;}
		}
		
		public IModelCollection<IAppointedFormula> AppointedFormulas
		{
			// Stored collection over the data object's AppointedFormulaData; the member is kept in
			// _appointedFormulaDataMember.
			get { return MembersFactory.EnsureStoredCollectionMember(
						ref _appointedFormulaDataMember, 
						((IFormulaAppointerData)Data).AppointedFormulaData, 
						this, 
						"AppointedFormulas").Collection; }
		}

		public IModelCollection<IStructureItemWithSecurity> ChildrenSecuritableStructureItems
        {
            // Root groups are the only security children of the catalog.
            get { return RootGroups; }
        }

		public IModelCollection<IConcept> Concepts
		{
			get { return _conceptAppointerBehavior.Concepts;}
		}
	
		public IAppointedConcept EnsureRoleConcept(IConcept obj)
		{
			return _conceptAppointerBehavior.EnsureRoleConcept(obj);
		}

		public IAppointedConcept GetRoleConcept(IConcept obj)
		{
			return _conceptAppointerBehavior.GetRoleConcept(obj);
		}

		public bool RemoveRoleConcept(IConcept obj)
		{
			return _conceptAppointerBehavior.RemoveRoleConcept(obj);
		}

		public IModelCollection<IAppointedConcept> CustomizedAppointedConcept
		{
			get { return _conceptAppointerBehavior.CustomizedAppointedConcept;}
		}
	
		public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
		{
			return _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj);
		}

		public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj)
		{
			return _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj);
		}

		public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
		{
			return _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj);
		}

		public ICustomTableSettings CustomTableSettings
		{
			// Created once on first read; the value comes from DeriveCustomTableSettings.
			get { return (_customTableSettingsMember ?? (_customTableSettingsMember =
				MembersFactory.CreateCalculatedMemberWeakObject(
					this,
					DeriveCustomTableSettings,
					"CustomTableSettings"))).Value;
			}
		}

		public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts
		{
			get { return _conceptAppointerBehavior.EffectiveAppointedConcepts;}
		}

		public IModelCollection<IFormulaTargetQualifier> FormulaTargetQualifier
		{
			// Stored collection over the data object's FormulaTargetQualifier list.
			get { return MembersFactory.EnsureStoredCollectionMember(
						ref _formulaTargetQualifierMember, 
						((IFormulaAppointerData)Data).FormulaTargetQualifier, 
						this, 
						"FormulaTargetQualifier").Collection; }
		}

		public IReadOnlyCollection<IPropertyOwner> GetFormulaAppointedOwners()
		{
			// The catalog itself never has formula-appointed owners, so an empty array is
			// returned.
			return Array.Empty<IPropertyOwner>();
		}
	
		public IAppointedFormula EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
		{
			// A null qualifier is passed to the data layer as null data; the returned role data is
			// wrapped in a new appointed formula object.
			return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(((IFormulaAppointerData)Data).EnsureRoleFormulaTargetQualifier(obj != null ? obj.Data : null));
		}

		public IAppointedFormula GetRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
		{
			// Same wrapping as EnsureRoleFormulaTargetQualifier, but reads an existing role
			// instead of ensuring one.
			return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(((IFormulaAppointerData)Data).GetRoleFormulaTargetQualifier(obj != null ? obj.Data : null));
		}

		public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
		{
			// Returns the data layer's result directly, with no wrapper object involved.
			return ((IFormulaAppointerData)Data).RemoveRoleFormulaTargetQualifier(obj != null ? obj.Data : null);
		}
		
		public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            // Adding and checking appointed formulas are both left to the formula behavior.
            return _formulaAppointerBehavior.AddAppointedFormula(formulaTargetQualifier, formula);
        }
		
		public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return _formulaAppointerBehavior.CanAddAppointedFormula(formulaTargetQualifier, formula);
        }

        public void OnAppointedFormulaChanged(IAppointedFormula appointedFormula)
        {
        }

        public IHierarchicalTableSettings TableSettings
        {
            // Created once on first read; the value comes from DeriveTableSettings.
            get { return (_tableSettingsMember ?? (_tableSettingsMember =
                        MembersFactory.CreateCalculatedMemberWeakObject(
                                this,
                                DeriveTableSettings,
                                "TableSettings"))).Value;
            }
        }
        
		public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData
		{
			get { return _conceptAppointerBehavior.OverlappedAppointedConceptData;}
		}

		#endregion

		#region Реализация IStructureItemWithSecurity

		/// <summary>
		/// No security parent, so any climb up the security chain ends at the catalog.
		/// </summary>
		public IStructureItemWithSecurity ParentStructureItemWithSecurity
        {
            get { return null; }
        }

        IStructureSecurity IStructureItemWithSecurity.Security
        {
            get { return Security; }
        }

        #endregion

        #region Реализация IStructureItemWithTableSettings

        /// <summary>
        /// The catalog has no parent for table settings.
        /// </summary>
        public IStructureItemWithTableSettings ParentStructureItemWithTableSettings
        {
            get { return null; }
        }

        IStructureItemWithTableSettingsData IStructureItemWithTableSettings.Data
        {
            get { return Data; }
        }

        public IList<IConceptPropertySource> GetAllDefaultConceptPropertySources()
        {
            return _structureItemWithCustomizableTableBehavior.GetAllDefaultConceptPropertySources();
        }

        public void OnTableSettingsChanged(bool forceRecursive)
        {
        }

        public IFormulaAppointer SuperFormulaAppointer
        {
            get { return null; }
        }

        /// <summary>
        /// Every read wraps the stored data in a new inheritable table settings object.
        /// </summary>
        public IInheritableTableSettings TableSettingsStorable
        {
            get { return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateInheritableTableSettings(((IStructureItemWithTableSettingsData)Data).TableSettings); }
            // Stores the wrapper's Data, or null when null is assigned; ProcessMemberChangedEvent
            // then raises TableSettingsStorable.
            set { ((IStructureItemWithTableSettingsData)Data).TableSettings = value != null ? value.Data : null; }
        }

        /// <summary>
        /// The catalog has no per-user table settings object of its own.
        /// </summary>
        public IUserTableSettings TableSettingsForCurrentUser
        {
            get { return null; }
        }
        
		public IModelCollection<IUser> UsersWithOwnTableSettings
		{
			// Stored collection over the data object's User list, kept in _userMember.
			get { return MembersFactory.EnsureStoredCollectionMember(
						ref _userMember,
						((IStructureItemWithTableSettingsData)Data).User,
						this,
						"UsersWithOwnTableSettings").Collection; }
		}

		public IUserTableSettings EnsureRoleUser(IUser obj)
		{
			// Ensuring a user role goes through the table behavior, while GetRoleUser and
			// RemoveRoleUser below work on the data object directly.
			return _structureItemWithCustomizableTableBehavior.CatalogEnsureRoleUser(obj);
		}

		public IUserTableSettings GetRoleUser(IUser obj)
		{
			// The user's data, or null for a null user, is looked up in the data object and the
			// result is wrapped in a new user table settings object.
			return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUserTableSettings(((IStructureItemWithTableSettingsData)Data).GetRoleUser(obj != null ? obj.Data : null));
		}

		public bool RemoveRoleUser(IUser obj)
		{
			return ((IStructureItemWithTableSettingsData)Data).RemoveRoleUser(obj != null ? obj.Data : null);
		}

		public IModelCollection<IUserTableSettings> UserTableSettingsData
		{
			get { return MembersFactory.EnsureStoredCollectionMember(
						ref _userTableSettingsDataMember,
						((IStructureItemWithTableSettingsData)Data).UserTableSettingsData,
						this,
						"UserTableSettingsData").Collection; }
		}

		#endregion

		#region Реализация ICatalog

		/// <summary>
		/// Initialises a newly created catalog; construction alone sets none of these values. It
		/// sets the resource name, class id "VIEWPOINT", inheritable table settings and catalog
		/// security.
		/// </summary>
		public void CompleteCreate()
        {
            Name = Wrapper.Properties.StringResources.Views;
            // Goes through the ClassId setter, so the value passes ValidateClassId before it is
            // stored.
            ClassId = "VIEWPOINT";

            var tableSettings = _registry.OwnershipPackageRegistry.CreateInheritableTableSettings();
            // New table settings are marked to inherit before they are assigned to
            // TableSettingsStorable.
            tableSettings.Inherit = true;
            TableSettingsStorable = tableSettings;

            // Creates the security object for this catalog through the catalogization registry.
            _registry.CatalogizationPackageRegistry.CreateSecuritableCatalogSecurity(this);
        }

        public void PrepareDelete()
        {
            // Removes the sequence keyed by this catalog's Id.
            _registry.CommonModelRegistry.DeleteSequence(Id);
        }

        #endregion

        #region Реализация IConceptAppointer

        public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
        {
            return _conceptAppointerBehavior.AddConcept(concept, options);
        }

        public bool RemoveConcept(IConcept concept)
        {
            return _conceptAppointerBehavior.RemoveConcept(concept);
        }

        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);
        }

        /// <summary>
        /// Makes the base catalog's generic node creation produce a viewpoint group.
        /// </summary>
        public override IBaseGroup CreateNode(string name)
        {
            return CreateViewpointCatalogNode(name);
        }

        #region Root nodes

        private WeakReference<IStoredCollectionMember<IViewpointGroup>> _rootGroupsMembers;

        /// <summary>
        /// Stored collection over the data member RootNodes; ViewpointGroups wraps the same data
        /// through its own member field and member name.
        /// </summary>
        public IModelCollection<IViewpointGroup> RootGroups
        {
            get { return MembersFactory.EnsureStoredCollectionMember(
                        ref _rootGroupsMembers, 
                        ((IBaseCatalogData)Data).RootNodes, 
                        this, 
                        "RootGroups").Collection; }
        }

        #endregion

        #endregion

        #region Implementation of IViewpointCatalog

        public IViewpointGroup CreateViewpointCatalogNode(string name)
        {
            return _registry.ViewpointPackageRegistry.CreateViewpointCatalogNode(this, name);
        }

	    /// <summary>
	    /// Same as the overload above, but the caller supplies the new group's id.
	    /// </summary>
	    public IViewpointGroup CreateViewpointCatalogNode(Guid id, string name)
	    {
		    return _registry.ViewpointPackageRegistry.CreateViewpointCatalogNode(id, this, name);
	    }

        /// <summary>
        ///     Возвращает наименование системного члена данных (каталога).
        ///     Используется для свойств-ссылок, что бы отличать пользовательские сущности от сущностей
        ///     т.е.
        ///     Группа каталога - это владелец узла структуры каталога
        /// </summary>
        public string RootNodesMemberName
        {
            // Matches the data member that RootGroups and ViewpointGroups wrap.
            get { return "RootNodes"; }
        }

        #endregion

        #region IStructureItem

        public IReference StructureItemReference
        {
            // Same value as Reference.
            get { return Reference; }
        }

        #endregion

        #region Реализация IPropertyOwnerScope

        IOwnerScopeData IOwnerScope.Data
        {
            get { return Data; }
        }

        /// <summary>
        /// Fixed scope flags for this catalog: not ordered and no extra data.
        /// </summary>
        public bool IsOrdered
        {
            get { return false; }
        }

        public bool HasExtraData
        {
            get { return false; }
        }

        public bool FastContains
        {
            // The collection overload of Contains tests items by following object links in memory
            // rather than by running queries.
            get { return true; }
        }

        public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where TPropertyOwner : IPropertyOwner
        {
            // The count is cached per owner type under the catalog's Identifier inside the
            // temporary cache passed in.
            var catalogId = Identifier;
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(catalogId, out var result))
            {
                return result;
            }

            // On a cache miss every scope query is counted and the counts are summed: two queries
            // counting 5 and 3 give 8, which is stored, so a second call with the same cache
            // returns 8 without querying. No queries gives 0, which is cached as well.
            result = _registry.QueriesSystem.RequestViewpointCatalogAsScopeQueriesWhereViewpointCatalogIs<TPropertyOwner>(this)
                              .Sum(query => query.Count());
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(catalogId, result);
            return result;
        }

        public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Intersect(inputScope);
        }

        public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Except(inputScope);
        }

        public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Union(inputScope);
        }

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
        {
            return _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
        }

        public IList<IContract> GetScopeContracts()
        {
            return _registry.QueriesSystem.RequestViewpointCatalogScopeContracts(this);
        }

        #region IPropertyOwnerScopeTheory

        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation
        ) where T : class, IPropertyOwner
        {
            // This is an iterator, so none of this runs until the result is enumerated.
            var ownerType = new PropertyOwnerType(typeof(T));
            // Owner types other than interface, viewpoint or table property row yield an empty
            // sequence.
            if (!(ownerType.IsInterface || ownerType.IsViewpoint || ownerType.IsTablePropertyRow))
            {
                yield break;
            }

            // Root nodes are copied once into a list so both passes below walk the same groups;
            // nodes that are not viewpoint groups are skipped.
            var rootNodes = RootNodes.OfType<IViewpointGroup>().ToList();

            // When IsInterface is set both passes run, so viewpoint items from every root group
            // come first, followed by table property row items from every root group.
            if (ownerType.IsInterface || ownerType.IsViewpoint)
            {
                foreach (var viewpointGroup in rootNodes)
                {
                    foreach (var scopeItem in viewpointGroup.GetScopeItems<IViewpoint>(scopeTemporaryCacheInformation))
                    {
                        yield return scopeItem;
                    }
                }
            }

            if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
            {
                foreach (var viewpointGroup in rootNodes)
                {
                    foreach (var scopeItem in viewpointGroup.GetScopeItems<ITablePropertyRow>(scopeTemporaryCacheInformation))
                    {
                        yield return scopeItem;
                    }
                }
            }
        }

        /// <see cref="IPropertyOwnerScope.GetOwnerIdentifiers"/>
        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(
            ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            // The list is built only when the cache has no entry for this catalog's Identifier; a
            // cached entry is returned as it is.
            return cache.GetOrCreate(
                Identifier,
                () =>
                {
                    var result = new List<CoreObjectIdentifier>();
                    foreach (var query in _registry.QueriesSystem.RequestViewpointCatalogAsScopeQueriesWhereViewpointCatalogIs<T>(this))
                    {
                        // Distinct is applied within each query before its identifiers are
                        // appended to the result.
                        result.AddRange(query.Distinct().Execute());
                    }

                    return result;
                });
        }

        /// <see cref="IPropertyOwnerScope.Contains(System.Collections.Generic.ICollection{IPropertyOwnerScopeItem},ScopeTemporaryCacheInformation)"/>
        public IEnumerable<IPropertyOwnerScopeItem> Contains(
            ICollection<IPropertyOwnerScopeItem> scopeItems,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // Filtering is deferred by Where, so each item is tested only when the result is
            // enumerated.
            return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
        }

        private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            // A null owner matches no type pattern and lands in default, returning false.
            switch (propValueOwner)
            {
                case IViewpoint viewpoint:
                    // A viewpoint belongs to the scope only if its owner group's parent catalog is
                    // this catalog; a viewpoint with no owner group gives false.
                    return viewpoint.OwnerGroup?.ParentCatalog == this;
                case ITablePropertyRow tablePropertyRow:
                    // A table property row is decided by its owner, so a row owned by a viewpoint
                    // in one of this catalog's groups is in scope.
                    return ContainsPropertyValueOwner(tablePropertyRow.Owner);
                default:
                    return false;
            }
        }

        public bool Contains(
            IPropertyOwner propertyOwner,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // The single-owner check goes to the scope behavior and does not use
            // ContainsPropertyValueOwner.
            return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
        }

        #endregion

        #region IPropertyOwnerScopeItems

        public IEnumerable<T> GetEnumerable<T>()
            where T : class, IPropertyOwner
        {
            // Each call of this and the other overloads without a cache argument creates a fresh
            // ScopeTemporaryCacheInformation, so nothing cached is shared between calls.
            return this.GetEnumerable<T>(new ScopeTemporaryCacheInformation());
        }

        public bool Contains(IPropertyOwner propertyOwner)
        {
            return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
        }

        public void Traverse(int level)
        {
            _propertyValueOwnersScopeBehavior.Traverse(level);
        }

        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
            where T : class, IPropertyOwner
        {
            return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
        }

        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
        }

        #endregion

        #endregion

        #region Реализация ICatalogWithSecurity

        #region Security

        private ICalculatedMember<ICatalogSecurity> _securityMember;

        public ICatalogSecurity Security
        {
            get
            {
                // Created once on first read; the value is built by the catalogization registry
                // from this catalog.
                return (_securityMember ?? (_securityMember =
                           MembersFactory.CreateCalculatedMemberWeakObject(
                               this,
                               DeriveSecurity,
                               "Security"))).Value;
            }
        }

        public ICatalogSecurityStorable SecurityStorable
        {
            // Every read wraps the stored security data in a new securitable catalog security
            // object.
            get { return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateSecuritableCatalogSecurity(((ICatalogWithSecurityData)Data).Security); }
            // Stores the wrapper's Data, or null when null is assigned; ProcessMemberChangedEvent
            // then raises SecurityStorable.
            set { ((ICatalogWithSecurityData)Data).Security = value != null ? value.Data : null; }
        }

        #endregion

        #region ChildSecuritableElements

        private WeakReference<ICalculatedCollectionMember<IConceptAppointer>> _subAppointersMember;

        public IModelCollection<IConceptAppointer> SubAppointers
        {
            // Derived from ViewpointGroups and subscribed to RootNodes, which hold the same data.
            get { return _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(
                        ref _subAppointersMember, 
                        this, 
                        DeriveSubAppointings, 
                        SubscribeSubAppointings, 
                        "SubAppointers").Collection; }
        }

        #endregion

        public IStructureSecurityStorable StructureSecurityStorable
        {
            // Returns the same object type as SecurityStorable, seen through the structure
            // security interface.
            get { return SecurityStorable; }
        }

        public IReference Reference
        {
            // Every read wraps the data object's StandardReference in a new standard reference
            // object.
            get { return _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStandardReference(Data.StandardReference); }
            // Assigning null clears the stored reference; the change also refreshes
            // ParentStructureItem through ProcessMemberChangedEvent.
            set { Data.StandardReference = value != null ? value.Data : null; }
        }
        
		public IModelCollection<IPropertyOwner> Realizers
		{
			// The catalog has no realizers, although RealizersRunTimeClass still names the
			// viewpoint data class.
			get { return GetEmptyCollection<IPropertyOwner>();}
		}

		public IRunTimeClass RealizersRunTimeClass
		{
			get { return ViewpointData.RunTimeClass(); }
		}

		#endregion

		private WeakReference<ICalculatedCollectionMember<IFormulaAppointer>> _subFormulaAppointersMember;

		public IModelCollection<IFormulaAppointer> SubFormulaAppointers
		{
			// Root nodes that are formula appointers, subscribed to RootNodes so the list follows
			// added or removed groups.
			get { return MembersFactory.EnsureCalculatedCollectionMember(
						ref _subFormulaAppointersMember, 
						this, 
						DeriveSubFormulaAppointers, 
						SubscribeSubFormulaAppointers, 
						"SubFormulaAppointers").Collection; }
		}

		public IConceptAppointer SuperAppointer
		{
			// The catalog has no super appointer above it.
			get { return null; }
		}
	
		/// <summary>
        /// Возвращает индекс назначенного концепта в коллекции назначенных концептов.
        /// </summary>
        /// <param name="appointedConcept">Назначенный концепт, индекс которого нужно найти.</param>
        /// <returns><see cref="int"/>Индекс назначенного концепта.</returns>
        public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
        {
            // Index lookup and moving of customized appointed concepts are left to the concept
            // behavior.
            return _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept);
        }

		/// <summary>
		/// Переместить назначенный концепт в коллекции назначенных концептов.
		/// </summary>
		/// <param name="oldIndex">Прежний индекс.</param>
		/// <param name="index">Новый индекс.</param>
		public void CustomizedAppointedConceptMove(int oldIndex, int index)
		{
			_conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index);
		}

        public IEnumerable<IConcept> GetAutoAppointedConcepts()
        {
            return _conceptAppointerBehavior.GetAutoAppointedConcepts();
        }

        public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
        {
            _conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort);
        }

        /// <summary>
        /// Удалить переопределение назначенного концепта
        /// </summary>
        /// <param name="appointedConcept"><see cref="IAppointedConcept"/>Предопределение назначенного концепта для удаления.</param>
        public void RemoveOverlapped(IAppointedConcept appointedConcept, bool @remove = false)
        {
            _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, @remove);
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
			// Index lookup and moving in the appointed concept data are left to the concept
			// behavior.
			return _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept);
		}

		public void AppointedConceptDataMove(int oldPosition, int newPosition)
		{
			_conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition);
		}

		/// <summary>
        /// Получить назначенный концепт
        /// </summary>
        /// <param name="concept">Интересующий концепт</param>
        /// <returns>Найденный назначенный концепт</returns>
        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return _conceptAppointerBehavior.GetAppointedConcept(concept);
        }

        public void OnAppointedConceptChangedRecursive()
        {
        }

        public void OnAppointedConceptChanged()
        {
        }

        public void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept)
        {
        }

        public IAppointedConcept AddConcept(IConcept concept)
        {
            // Default options when none are given: the concept is added with AutoAddToElements and
            // Inheritable set.
            return AddConcept(concept, AppointedConceptOptions.AutoAddToElements | AppointedConceptOptions.Inheritable);
        }

        public string ChildSecuritableElementsMemberName
        {
            // The catalog names no child member for security elements.
            get { return null; }
        }

        public void RecalculateUniqueIdForInheritors()
        {
            // The behavior has no owner of its own, so this catalog is passed in.
            _ableToHaveClassIdBehavior.RecalculateUniqueIdForInheritors(this);
        }

        public string GetEffectiveClassId()
        {
            return _ableToHaveClassIdBehavior.GetEffectiveClassId(this);
        }

        public LocationableObjectInfo LocationableObjectInfo
        {
            // A new info object is created on every read.
            get { return new ViewpointCatalogLocationableObjectInfo(this); }
        }

        /// <summary>
        /// Получить имя класса локационного объекта расположенное по умолчанию для экземпляра каталога видов.
        /// </summary>
        public string GetDefaultLocation()
        {
            // The default location comes from the locateable behavior built with this catalog.
            return _locateableApiObjectBehavior.GetDefaultLocation();
        }

        /// <summary>
        /// Deletes only the underlying core object; PrepareDelete is a separate call.
        /// </summary>
        public void Delete()
        {
            ((ICoreObject)Data).PrivateDelete();
        }

	    /// <summary>
	    /// Used by the ClassId setter; the value stored is whatever ValidateClassId returns.
	    /// </summary>
	    private string BeforeSetValueClassId(string value)
        {
            return _ableToHaveClassIdBehavior.ValidateClassId(value);
        }

        private IEnumerable<IAppointedFormula> DeriveAllAppointedFormulas()
        {
            return _formulaAppointerBehavior.DeriveAllAppointedFormulas();
        }

        private ICustomTableSettings DeriveCustomTableSettings()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveCustomTableSettings();
        }

        private IHierarchicalTableSettings DeriveTableSettings()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveHierarchicalTableSettings();
        }

        private ICatalogSecurity DeriveSecurity()
        {
            // Builds the derived security object for the Security member from this catalog.
            return _registry.CatalogizationPackageRegistry.CreateCatalogSecurity(this);
        }

        private IEnumerable<IConceptAppointer> DeriveSubAppointings()
        {
            // Sub appointers are the viewpoint groups stored under RootNodes.
            return ViewpointGroups;
        }

        private IEnumerable<IFormulaAppointer> DeriveSubFormulaAppointers()
        {
            // Keeps only root nodes that implement IFormulaAppointer; other nodes are skipped.
            return RootNodes.OfType<IFormulaAppointer>();
        }

        private IList<IPublisher> SubscribeAllAppointedFormulas()
        {
            return _formulaAppointerBehavior.SubscribeAllAppointedFormulas();
        }

        /// <summary>
        /// Both sub-appointer members subscribe to RootNodes alone, so only changes to the root
        /// node list refresh them.
        /// </summary>
        private IPublisher SubscribeSubAppointings()
        {
            return RootNodes;
        }

        private IPublisher SubscribeSubFormulaAppointers()
        {
            return RootNodes;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // The base handling runs first, then data member names are mapped to the names of the
            // properties that wrap them.
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case "ReverseHierarchy":
                    OnPropertyChanged("IsReverseOrder");
                    break;

                case "ClassId":
                    OnPropertyChanged("ClassId");
                    break;

                case "Security":
                    OnPropertyChanged("SecurityStorable");
                    break;

                // Both Reference and ParentStructureItem are raised because the parent is computed
                // from the reference. Names not listed here get only the base handling.
                case "StandardReference":
                    OnPropertyChanged("Reference");
                    OnPropertyChanged("ParentStructureItem");
                    break;

                case "TableSettings":
                    OnPropertyChanged("TableSettingsStorable");
                    break;
            }
        }
        
		#region Viewpoint groups

		private WeakReference<IStoredCollectionMember<IViewpointGroup>> _viewpointGroupsMember;

		/// <summary>
		/// Wraps the same RootNodes data as RootGroups, but through its own member field and the
		/// member name "ViewpointGroups".
		/// </summary>
		public IModelCollection<IViewpointGroup> ViewpointGroups
		{
			get { return MembersFactory.EnsureStoredCollectionMember(
						ref _viewpointGroupsMember,
						((IBaseCatalogData)Data).RootNodes,
						this,
						"ViewpointGroups").Collection; }
		}

		#endregion

		IStructureItemData IStructureItem.Data
	    {
			get { return Data; }
		}

		/// <summary>
		/// Explicit implementation that reads and writes the base Name.
		/// </summary>
		string IAbleToHaveChangeableName.Name
	    {
			get { return base.Name; }
			set { base.Name = value; }
	    }

		#region Хранилища коллекций подчинённых данных

		/// <summary>
		/// Weak reference fields for the stored collections, filled through
		/// EnsureStoredCollectionMember when AppointedFormulas and FormulaTargetQualifier are read.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IAppointedFormula>> _appointedFormulaDataMember;

		private WeakReference<IStoredCollectionMember<IFormulaTargetQualifier>> _formulaTargetQualifierMember;

		#endregion

		#region Члены данных по расширениям

		/// <summary>
		/// Filled when UserTableSettingsData is read, over the data object's UserTableSettingsData
		/// list.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IUserTableSettings>> _userTableSettingsDataMember;

		#endregion

		#region Хранилища коллекций по расширениям

		/// <summary>
		/// Filled when UsersWithOwnTableSettings is read.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IUser>> _userMember;

		#endregion

		#region Вычисляемые коллекции

		/// <summary>
		/// Filled when AllAppointedFormulas is read, through EnsureCalculatedCollectionMember.
		/// </summary>
		private WeakReference<ICalculatedCollectionMember<IAppointedFormula>> _allAppointedFormulasMember;

		#endregion

    }
}
