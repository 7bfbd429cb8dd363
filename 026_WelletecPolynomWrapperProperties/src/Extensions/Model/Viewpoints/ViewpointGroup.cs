/*
 * Wraps a stored viewpoint-group record as a live model object that sits in a catalog tree, where
 * it can hold sub-groups and viewpoints, take concept and formula appointments, carry security and
 * table settings, and act as a scope of property owners. Most capabilities are handed to behavior
 * objects built in the constructor from the package registries, and each is passed this group so
 * it can call back into it. Derived values are held in calculated members that the members factory
 * creates on first read; each one pairs a derive method with a subscribe method naming the
 * publishers whose changes make it recompute. Changes reported by the stored data reach the UI as
 * property-changed events through ProcessMemberChangedEvent, and moves in the tree pass through
 * the BeforeSet/AfterSet overrides so that inherited appointments and security follow the new
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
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
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints
{
    /// <summary>
    /// Группа точек зрения.
    /// </summary>
    public class ViewpointGroup : BaseGroup, IViewpointGroup, ILocateableApiObject, IDeleteable
    {
        /// <summary>
        /// Behavior objects filled once in the constructor and never replaced; nearly every public
        /// concept, formula, table, scope, class-id and location member forwards to one of them.
        /// </summary>
        private readonly IAbleToHaveClassIdBehavior _ableToHaveClassIdBehavior;
        private readonly IConceptAppointerBehavior _conceptAppointerBehavior;
        private readonly IFormulaAppointerBehavior _formulaAppointerBehavior;
        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
        private readonly IPropertiesModelRegistry _registry;
        private readonly IStructureItemWithCustomizableTableBehavior _structureItemWithCustomizableTableBehavior;
        private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
        private readonly IStructureItemBehavior _structureItemBehavior;

        /// <summary>
        /// Collection members are kept behind WeakReference fields and passed by ref to the
        /// factory's Ensure methods, which fill the field on first use; the stored ones wrap
        /// collections of the data object, the calculated ones wrap derived sequences.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IAppointedFormula>> _appointedFormulaDataMember;
        private WeakReference<IStoredCollectionMember<IFormulaTargetQualifier>> _formulaTargetQualifierMember;
        private WeakReference<IStoredCollectionMember<IUserTableSettings>> _userTableSettingsDataMember;
        private WeakReference<IStoredCollectionMember<IUser>> _userMember;
        private WeakReference<IStoredCollectionMember<IViewpoint>> _viewpointsMember;
        /// <summary>
        /// Single-valued calculated members are held by strong references and created lazily with
        /// the ??= style pattern in their getters, so each is built at most once per instance
        /// unless the field is reset.
        /// </summary>
        private ICalculatedMember<IStructureItem> _parentStructureItemMember;
        private WeakReference<ICalculatedCollectionMember<IStructureItem>> _childStructureItemsMember;
        private WeakReference<ICalculatedCollectionMember<IStructureItem>> _allChildStructureItemsMember;
        private ICalculatedMember<bool> _tableSettingsAreOverriddenForCurrentUserMember;
        private WeakReference<ICalculatedCollectionMember<IAppointedFormula>> _allAppointedFormulasMember;
        private WeakReference<ICalculatedCollectionMember<IStructureItemWithSecurity>> _allParentItemsMember;
        private ICalculatedMember<ICustomTableSettings> _customTableSettingsMember;
        private ICalculatedMember<IHierarchicalTableSettings> _tableSettingsMember;
        private ICalculatedMember<IStructureItemWithSecurity> _parentStructureItemWithSecurityMember;
        private ICalculatedMember<IStructureItemWithTableSettings> _parentStructureItemWithTableSettingsMember;
        private ICalculatedMember<IGroupSecurity> _securityMember;
        private ICalculatedMember<IStructureSecurityStorable> _structureSecurityStorableMember;
        private WeakReference<ICalculatedCollectionMember<IConceptAppointer>> _subAppointersMember;
        private WeakReference<ICalculatedCollectionMember<IPropertyOwner>> _realizersMember;
        private WeakReference<ICalculatedCollectionMember<IFormulaAppointer>> _subFormulaAppointersMember;
        private ICalculatedMember<IConceptAppointer> _superAppointerMember;
        private ICalculatedMember<IFormulaAppointer> _superFormulaAppointerMember;
        private ICalculatedMember<IUserTableSettings> _tableSettingsForCurrentUserMember;
        private WeakReference<IStoredCollectionMember<IViewpointGroup>> _childGroupsMember;

        private WeakReference<IStoredCollectionMember<IViewpointGroup>> _viewpointGroupsMember;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ViewpointGroup"/>.
        /// </summary>
        /// <param name="data">Реальные данные группы точек зрения.</param>
        /// <param name="registry">Реестр пакета свойств.</param>
        /// <param name="subscriptionsManager">Менеджер подписок.</param>
        public ViewpointGroup(IViewpointGroupData data, IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager)
            : base(data, registry.CommonModelRegistry, subscriptionsManager)
        {
            // The registry must be assigned first, because every following line reaches the
            // package factories through it.
            _registry = registry;
            // Each behavior receives this group so it can read the group's data and collections
            // when asked; this happens during construction, so the behaviors get an object whose
            // remaining fields are still being set.
            _conceptAppointerBehavior = _registry.ConceptsPackageRegistry.ModelObjectsFactory
                .CreateConceptAppointerBehavior(this);
            _formulaAppointerBehavior = _registry.FormulasPackageRegistry.ModelObjectsFactory
                .CreateFormulaAppointerBehavior(this);
            _structureItemWithCustomizableTableBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreateStructureItemWithCustomizableTableBehavior(this);
            // Unlike the others, the class-id behavior is built without the group; the group is
            // passed to it on each call instead, as in RecalculateUniqueIdForInheritors and
            // GetEffectiveClassId.
            _ableToHaveClassIdBehavior = _registry.ClassIdsPackageRegistry.ModelObjectsFactory
                .CreateAbleToHaveClassIdBehavior();
            _propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory
                .CreatePropertyValueOwnersScopeBehavior(this);
            _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory
                .CreateLocateableApiObjectBehavior(this);
            _structureItemBehavior = _registry.StandardReferencesPackageRegistry.ModelObjectsFactory
                .CreateStructureItemBehavior(this);

        }

        /// <summary>
        /// Id класса уплощённых групп точек зрения.
        /// </summary>
        public static string LocationClassId
        {
            // Constant class id used to locate groups of this kind; it does not depend on any
            // instance.
            get { return "ViewpointGroupData"; }
        }

        /// <summary>
        /// Рантайм-класс данных групп точек зрения.
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass
        {
            // Run-time class of the stored data, read from the data type rather than from an
            // instance.
            get { return ViewpointGroupData.RunTimeClass(); }
        }

        /// <summary>
        /// Данные группы точек зрения.
        /// </summary>
        public new IViewpointGroupData Data
        {
            // Re-exposes the base Data under the narrower viewpoint-group data type; the cast
            // holds because the constructor only accepts IViewpointGroupData.
            get { return (IViewpointGroupData) base.Data; }
        }

        /// <summary>
        /// Показывает родительскую структурную единицу текущей единицы.
        /// </summary>
        public IStructureItem ParentStructureItem
        {
            get
            {
                // Built on first read and then cached; the member recomputes
                // CalculateParentStructureItem when either the ParentGroup or the ParentCatalog
                // publisher reports a change.
                return
                    (_parentStructureItemMember ?? (_parentStructureItemMember =
                     MembersFactory.CreateCalculatedMember(this, CalculateParentStructureItem, "ParentStructureItem",
                         GetPublishersForParentStructureItem))).Value;
            }
        }

        /// <summary>
        /// Коллекция элементов прямых потомков единицы.
        /// </summary>
        public IModelCollection<IStructureItem> ChildStructureItems
        {
            get
            {
                // Holds only the sub-groups: CalculateChildStructureItems returns ChildGroups, and
                // viewpoints are not included, so a group with two sub-groups and five viewpoints
                // reports two items.
                return
                    _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(
                        ref _childStructureItemsMember, this, CalculateChildStructureItems,
                        GetPublishersChildStructureItems, "ChildStructureItems").Collection;
            }
        }

        /// <summary>
        /// Коллекция элементов всех потомков единицы.
        /// </summary>
        public IModelCollection<IStructureItem> AllChildStructureItems
        {
            get
            {
                // Covers the whole subtree below this group, recomputed whenever the AllChildNodes
                // collection publishes a change.
                return
                    MembersFactory.EnsureCalculatedCollectionMember(ref _allChildStructureItemsMember, this,
                        CalculateAllChildStructureItems, GetPublishersAllChildStructureItems, "AllChildStructureItems")
                        .Collection;
            }
        }

        /// <summary>
        /// Коллекция элементов ветви родительских структурных единиц.
        /// </summary>
        public IModelCollection<IStructureItem> AllParentStructureItems
        {
            // Taken as is from the structure-item behavior, which was created with this group.
            get { return _structureItemBehavior.AllParentStructureItems; }
        }

        /// <summary>
        /// The path in the hierarchy as the API's IBaseGroup.GetPath gives it: the parent
        /// structure items from the reference down, then this group.
        /// </summary>
        public override IReadOnlyList<object> GetPath() => [.. AllParentStructureItems, this];

        /// <summary>
        /// Вычисляет коллекцию всех потомков единицы.
        /// </summary>
        /// <returns>Коллекция всех потомков единицы.</returns>
        private IEnumerable<IStructureItem> CalculateAllChildStructureItems()
        {
            // Keeps only nodes of the subtree that are structure items; any other node types are
            // dropped by OfType.
            return AllChildNodes.OfType<IStructureItem>();
        }

        /// <summary>
        /// Возвращает список издателей, от которых зависит коллекция всех потомков единицы.
        /// </summary>
        /// <returns>Список издателей.</returns>
        private IList<IPublisher> GetPublishersAllChildStructureItems()
        {
            // The single publisher is the same AllChildNodes collection that the value is computed
            // from, so the derived collection tracks it.
            return new List<IPublisher> { AllChildNodes };
        }

        /// <summary>
        /// Вычисляет коллекцию дочерних элементов объекта.
        /// </summary>
        /// <returns>Коллекция дочерних элементов объекта.</returns>
        private IEnumerable<IStructureItem> CalculateChildStructureItems()
        {
            // Sub-groups are structure items themselves, so the child-group collection is returned
            // without conversion.
            return ChildGroups;
        }

        /// <summary>
        /// Возвращает список издателей, от которых зависит коллекция всех потомков единицы или их количество.
        /// </summary>
        /// <returns>Список издателей.</returns>
        private IList<IPublisher> GetPublishersChildStructureItems()
        {
            // Subscribing to ChildGroups means adding or removing a sub-group updates
            // ChildStructureItems.
            return new List<IPublisher> { ChildGroups };
        }

        /// <summary>
        /// Проверяет является ли структурная единица прямым либо непрямым потомком этой единицы или нет.
        /// </summary>
        /// <param name="structureItem">Структурная единица.</param>
        /// <returns>
        /// Признак является ли структурная единица прямым либо непрямым потомком этой единицы или нет.
        /// </returns>
        public bool IsSubFor(IStructureItem structureItem)
        {
            // Returns true when the given item lies above this group: any standard-references
            // root, the reference of this group's catalog, the catalog itself, or any ancestor
            // group found in AllParentNodes. Any other item, this group itself included, gives
            // false.
            if ((structureItem as IAllStandardReferences) != null
                || ((structureItem as IReference) != null && structureItem == ParentCatalog.Reference)
                || ((structureItem as IViewpointCatalog) != null && structureItem == ParentCatalog)
                || ((structureItem as IViewpointGroup) != null && AllParentNodes.Contains((IViewpointGroup) structureItem)))
                return true;
            return false;
        }

        /// <summary>
        /// Вычисляет родительский структурный элемент.
        /// </summary>
        /// <returns>Родительский структурный элемент.</returns>
        private IStructureItem CalculateParentStructureItem()
        {
            // The nearest parent wins: a group nested in another group reports that group, and
            // only a top-level group reports its catalog.
            return ParentGroup ?? (IStructureItem) ParentCatalog;
        }

        /// <summary>
        /// Возвращает список издателей, от которых зависит родительский структурный элемент.
        /// </summary>
        /// <returns>Список издателей.</returns>
        private IList<IPublisher> GetPublishersForParentStructureItem()
        {
            // MemberProxy publishers listen to the named members of this object, matching the two
            // members CalculateParentStructureItem reads.
            return new List<IPublisher>
            {
                new MemberProxy(this, "ParentGroup"),
                new MemberProxy(this, "ParentCatalog")
            };
        }

        /// <summary>
        /// Код значка.
        /// </summary>
        public int IconCode
        {
            // Read and written straight through the data object; ProcessMemberChangedEvent turns
            // the data's IconCode change into a property-changed event.
            get { return Data.IconCode; }
            set { Data.IconCode = value; }
        }

        /// <summary>
        /// Каталог точек зрения, в котором находится группа точек зрения.
        /// </summary>
        public new IViewpointCatalog ParentCatalog
        {
            // The catalog and parent group are stored in the base class under its own names; these
            // accessors only cast them to the viewpoint types, so setting a value of another type
            // through the base is not checked here.
            get { return (IViewpointCatalog) base.BaseCatalog; }
            set { base.BaseCatalog = value; }
        }

        /// <summary>
        /// Группа точек зрения, в которой находится группа точек зрения.
        /// </summary>
        public new IViewpointGroup ParentGroup
        {
            get { return (IViewpointGroup) base.BaseParentGroup; }
            set { base.BaseParentGroup = value; }
        }

        /// <summary>
        /// The explicit interface Data implementations all return the same viewpoint-group data
        /// object, seen through the data interface each capability expects.
        /// </summary>
        IConceptAppointerData IConceptAppointer.Data
        {
            get { return Data; }
        }

        /// <summary>
        /// Признак, определяющий обход иерархии (назначения), является классическим или обратным.
        /// </summary>
        public bool IsReverseOrder
        {
            // The flag lives in the concept-appointer behavior; its data name is ReverseHierarchy,
            // which ProcessMemberChangedEvent maps back to IsReverseOrder.
            get { return _conceptAppointerBehavior.IsReverseOrder; }
            set { _conceptAppointerBehavior.IsReverseOrder = value; }
        }

        IStructureItemWithTableSettingsData IStructureItemWithTableSettings.Data
        {
            get { return Data; }
        }

        private ICalculatedMember<bool> TableSettingsAreOverriddenForCurrentUserMember
        {
            get
            {
                // Built with a reverse-derive delegate as well, so a write to
                // TableSettingsAreOverriddenForCurrentUser goes through
                // ReverseDeriveTableSettingsAreOverriddenForCurrentUser instead of being stored in
                // the member.
                return _tableSettingsAreOverriddenForCurrentUserMember ?? (_tableSettingsAreOverriddenForCurrentUserMember =
                    MembersFactory.CreateCalculatedMember(this, DeriveTableSettingsAreOverriddenForCurrentUser,
                        "TableSettingsAreOverriddenForCurrentUser", SubscribeTableSettingsAreOverriddenForCurrentUser,
                        ReverseDeriveTableSettingsAreOverriddenForCurrentUser));
            }
        }

        /// <summary>
        /// Значение, показывающее, что объект имеет собственные параметры представления таблицы для текущего пользователя
        /// или нет.
        /// Если пользователю не назначен объект параметров представления таблицы, то этот параметр определяет, что у него
        /// есть таблица параметров не совпадающая с изначальной настройкой света (зеленый)
        /// или все таблицы параметров соответствуют изначальной настройки цвета (черный).
        /// </summary>
        public bool TableSettingsAreOverriddenForCurrentUser
        {
            // Reading derives the value from the table behavior; writing sends the new value back
            // to that behavior, after which the member recalculates from its publisher.
            get { return TableSettingsAreOverriddenForCurrentUserMember.Value; }
            set { TableSettingsAreOverriddenForCurrentUserMember.Value = value; }
        }

        /// <summary>
        /// Уникальный индентификатор.
        /// </summary>
        public string ClassId
        {
            // Stored on the data object through its class-id data interface, not on this wrapper.
            get { return ((IAbleToHaveClassIdData) Data).ClassId; }
            // Every new value first goes through the class-id behavior's validation, and whatever
            // that returns is what gets stored.
            set { ((IAbleToHaveClassIdData) Data).ClassId = BeforeSetValueClassId(value); }
        }

        /// <summary>
        /// Коллекция всех назначенных понятий.
        /// </summary>
        public IModelCollection<IAppointedConcept> AllAppointedConcepts
        {
            // All concept-appointment collections and operations below are plain delegations to
            // the concept-appointer behavior created for this group.
            get { return _conceptAppointerBehavior.AllAppointedConcepts; }
        }

        IFormulaAppointerData IFormulaAppointer.Data
        {
            get { return Data; }
        }

        /// <summary>
        /// Получает назначенные формулы.
        /// </summary>
        public IModelCollection<IAppointedFormula> AllAppointedFormulas
        {
            get
            {
                // The derive and subscribe delegates both come from the formula-appointer
                // behavior, so the contents and the refresh rules are set there.
                return
                    MembersFactory.EnsureCalculatedCollectionMember(ref _allAppointedFormulasMember, this,
                        DeriveAllAppointedFormulas, SubscribeAllAppointedFormulas, "AllAppointedFormulas").Collection;
            }
        }

        IStructureItemWithSecurityData IStructureItemWithSecurity.Data
        {
            get { return Data; }
        }

        /// <summary>
        /// Коллекция из самого объекта (если он структурная единица) и всех его родителей (если они структурные единицы).
        /// </summary>
        public IModelCollection<IStructureItemWithSecurity> AllParentItems
        {
            get
            {
                // Computed from AllParentNodes cast to the security interface; the Cast throws if
                // any node in that chain does not implement it.
                return
                    MembersFactory.EnsureCalculatedCollectionMember(ref _allParentItemsMember, this,
                        DeriveAllParentItems, SubscribeAllParentItems, "AllParentItems").Collection;
            }
        }

        /// <summary>
        /// Получает назначенные понятия.
        /// </summary>
        public IModelCollection<IAppointedConcept> AppointedConcepts
        {
            get { return _conceptAppointerBehavior.AppointedConcepts; }
        }

        /// <summary>
        /// Получает назначенные формулы.
        /// </summary>
        public IModelCollection<IAppointedFormula> AppointedFormulas
        {
            get
            {
                // Wraps the data's appointed-formula collection as a model collection; the factory
                // returns a general stored member that is cast to the wrapping interface to reach
                // Collection.
                return
                    ((IBaseCollectionWrappingMember<IAppointedFormula>)
                        MembersFactory.EnsureStoredCollectionMember(ref _appointedFormulaDataMember, Data.AppointedFormulaData, this,
                            "AppointedFormulas")).Collection;
            }
        }

        /// <summary>
        /// Список структурных единиц, настраиваемых относительно прав пользователей к объектам владения.
        /// </summary>
        public IModelCollection<IStructureItemWithSecurity> ChildrenSecuritableStructureItems
        {
            // Only sub-groups take part in structure security; viewpoints are exposed separately
            // through ChildSecuritableElements.
            get { return ChildGroups; }
        }

        /// <summary>
        /// Коллекция дочерних понятий из объекта (если он понятие) либо всех его назначенных понятий (если он не понятие).
        /// </summary>
        public IModelCollection<IConcept> Concepts
        {
            get { return _conceptAppointerBehavior.Concepts; }
        }

        /// <summary>
        /// Возвращает роль понятия.
        /// </summary>
        /// <param name="obj">Понятие.</param>
        /// <returns>Назначенное понятие с заданной ролью.</returns>
        public IAppointedConcept EnsureRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.EnsureRoleConcept(obj);
        }

        /// <summary>
        /// Возвращает роль понятия.
        /// </summary>
        /// <param name="obj">Понятие.</param>
        /// <returns>Назначенное понятие с заданной ролью.</returns>
        public IAppointedConcept GetRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.GetRoleConcept(obj);
        }

        /// <summary>
        /// Отменяет назначение понятия с определенной ролью.
        /// </summary>
        /// <param name="obj">Отменяемое понятие.</param>
        /// <returns>Признак, была ли отмена назначения с этой ролью или нет.</returns>
        public bool RemoveRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.RemoveRoleConcept(obj);
        }

        /// <summary>
        /// Получает назначенные понятия.
        /// </summary>
        public IModelCollection<IAppointedConcept> CustomizedAppointedConcept
        {
            get { return _conceptAppointerBehavior.CustomizedAppointedConcept; }
        }

        /// <summary>
        /// Возвращает роль назначенного понятия.
        /// </summary>
        /// <param name="obj">Назначенное понятие.</param>
        /// <returns>Перекрытое назначение понятия с заданной ролью.</returns>
        public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj);
        }

        /// <summary>
        /// Возвращает роль назначенного понятия.
        /// </summary>
        /// <param name="obj">Назначенное понятие.</param>
        /// <returns>Перекрытое назначение понятия с заданной ролью.</returns>
        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj);
        }

        /// <summary>
        /// Отменяет перекрытие назначения понятия.
        /// </summary>
        /// <param name="obj">Отменяемое понятие.</param>
        /// <returns>Признак, было ли перекрытие назначения понятия отменено или нет.</returns>
        public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj);
        }

        /// <summary>
        /// Пользовательские настройки таблицы объекта владения.
        /// </summary>
        public ICustomTableSettings CustomTableSettings
        {
            get
            {
                // Created through the weak-object variant of the factory and given no subscription
                // delegate, so it is derived on first read by the table behavior.
                return
                    (_customTableSettingsMember ?? (_customTableSettingsMember = MembersFactory.CreateCalculatedMemberWeakObject(this,
                        DeriveCustomTableSettings, "CustomTableSettings"))).Value;
            }
        }

        /// <summary>
        /// Логическая коллекция эффективных назначений понятия.
        /// </summary>
        public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts
        {
            get { return _conceptAppointerBehavior.EffectiveAppointedConcepts; }
        }

        /// <summary>
        /// Получает универсальный указатель для определения типов свойств или объектов, участвующих в отношении.
        /// </summary>
        public IModelCollection<IFormulaTargetQualifier> FormulaTargetQualifier
        {
            get
            {
                // Another stored wrapper, this time over the data's formula-target-qualifier
                // collection.
                return
                    ((IBaseCollectionWrappingMember<IFormulaTargetQualifier>)
                        MembersFactory.EnsureStoredCollectionMember(ref _formulaTargetQualifierMember, Data.FormulaTargetQualifier, this,
                            "FormulaTargetQualifier")).Collection;
            }
        }

        /// <summary>
        /// Получает список объектов, имеющих команды формул.
        /// </summary>
        /// <returns>Список объектов, имеющих команды формул.</returns>
        public IReadOnlyCollection<IPropertyOwner> GetFormulaAppointedOwners()
        {
            // The list starts with the group's own viewpoints, followed by the table property rows
            // the scope behavior finds for those same viewpoints; a group with three viewpoints
            // that have four rows between them returns seven owners.
            var result = new List<IPropertyOwner>();
            result.AddRange(Viewpoints);
            result.AddRange(_propertyValueOwnersScopeBehavior.GetTablePropertyRowsForPropertyOwners(Viewpoints.Cast<IPropertyOwner>().ToList()));
            return result;
        }

        /// <summary>
        /// Обеспечивает назначения формулы для универсального указателя.
        /// </summary>
        /// <param name="obj">Универсальный указатель.</param>
        /// <returns>Назначение формулы.</returns>
        public IAppointedFormula EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
        {
            // A null qualifier is passed on as null data; the data object finds or creates the
            // role entry and the formula factory wraps it as a model object.
            return
                _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(
                    Data.EnsureRoleFormulaTargetQualifier(obj?.Data));
        }

        /// <summary>
        /// Получает назначение формулы для универсального указателя.
        /// </summary>
        /// <param name="obj">Универсальный указатель.</param>
        /// <returns>Назначение формулы.</returns>
        public IAppointedFormula GetRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
        {
            // Same shape as the Ensure variant, but the data object is only asked to look the
            // entry up, not to create it.
            return
                _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(
                    Data.GetRoleFormulaTargetQualifier(obj?.Data));
        }

        /// <summary>
        /// Отменяет назначение формулы для универсального указателя.
        /// </summary>
        /// <param name="obj">Отменяемый универсальный указатель.</param>
        /// <returns>Признак, была ли отменена формула для данного объекта-владельца.</returns>
        public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifier obj)
        {
            // The data object removes the role and its boolean result is returned unchanged.
            return Data.RemoveRoleFormulaTargetQualifier(obj?.Data);
        }

        /// <summary>
        /// Добавляет назначение формулы.
        /// </summary>
        /// <param name="formulaTargetQualifier">Формула, являющемся универсальным указателем.</param>
        /// <param name="formula">Формула.</param>
        /// <returns>Назначенная формула.</returns>
        public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            // Adding and checking formula appointments go to the formula-appointer behavior, which
            // was given this group.
            return _formulaAppointerBehavior.AddAppointedFormula(formulaTargetQualifier, formula);
        }

        /// <summary>
        /// Определяет, можно ли добавить формулу как команду.
        /// </summary>
        /// <param name="formulaTargetQualifier">Формула, являющемся универсальным указателем.</param>
        /// <param name="formula">Формула.</param>
        /// <returns>Признак, можно ли добавить формулу как команду.</returns>
        public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return _formulaAppointerBehavior.CanAddAppointedFormula(formulaTargetQualifier, formula);
        }

        public void OnAppointedFormulaChanged(IAppointedFormula appointedFormula)
        {
        }

        /// <summary>
        /// Настройки таблицы.
        /// </summary>
        public IHierarchicalTableSettings TableSettings
        {
            get
            {
                // Lazily created weak-object member over the hierarchical settings the table
                // behavior derives.
                return
                    (_tableSettingsMember ?? (_tableSettingsMember = MembersFactory.CreateCalculatedMemberWeakObject(this,
                        DeriveTableSettings, "TableSettings"))).Value;
            }
        }

        /// <summary>
        /// Список перекрытых назначений понятия.
        /// </summary>
        public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData
        {
            get { return _conceptAppointerBehavior.OverlappedAppointedConceptData; }
        }

        private ICalculatedMember<IStructureItemWithSecurity> ParentStructureItemWithSecurityMember
        {
            get
            {
                // Recomputed when BaseParentGroup or ParentCatalog publish a change, as listed by
                // SubscribeParentStructureItemWithSecurity.
                return _parentStructureItemWithSecurityMember ?? (_parentStructureItemWithSecurityMember =
                    MembersFactory.CreateCalculatedMemberWeakModelObject(this,
                        DeriveParentStructureItemWithSecurity,
                        SubscribeParentStructureItemWithSecurity, "ParentStructureItemWithSecurity"));
            }
        }

        /// <summary>
        /// Родителя как элемент с интерфейсом структурной единици с поддержкой таблицы параметров представления.
        /// </summary>
        public IStructureItemWithSecurity ParentStructureItemWithSecurity
        {
            get { return ParentStructureItemWithSecurityMember.Value; }
        }

        /// <summary>
        /// The explicit interface exposes the group-level Security under the structure-security
        /// type.
        /// </summary>
        IStructureSecurity IStructureItemWithSecurity.Security
        {
            get { return Security; }
        }

        private ICalculatedMember<IStructureItemWithTableSettings> ParentStructureItemWithTableSettingsMember
        {
            get
            {
                // Same two publishers as the security parent; both members resolve to the parent
                // group when there is one and the catalog otherwise.
                return _parentStructureItemWithTableSettingsMember ?? (_parentStructureItemWithTableSettingsMember =
                    MembersFactory.CreateCalculatedMemberWeakModelObject(this,
                        DeriveParentStructureItemWithTableSettings,
                        SubscribeParentStructureItemWithTableSettings, "ParentStructureItemWithTableSettings"));
            }
        }

        /// <summary>
        /// Родитель как элемент с интерфейсом структурной единици с поддержкой таблицы параметров представления.
        /// </summary>
        public IStructureItemWithTableSettings ParentStructureItemWithTableSettings
        {
            get { return ParentStructureItemWithTableSettingsMember.Value; }
        }

        IOwnerScopeData IOwnerScope.Data
        {
            get { return Data; }
        }

        /// <summary>
        /// Данные защиты уровня элементов группы.
        /// </summary>
        public IGroupSecurityStorable SecurityStorable
        {
            // The factory is called on every read to wrap the data's security record, so the
            // getter keeps no wrapper of its own.
            get { return _registry.CatalogizationPackageRegistry.ModelObjectsFactory.CreateSecuritableCatalogNodeSecurity(Data.Security); }
            // Assigning null stores null security data; otherwise only the wrapped data object is
            // kept.
            set { Data.Security = value?.Data; }
        }

        /// <summary>
        /// Защита элементов каталога.
        /// </summary>
        public IGroupSecurity Security
        {
            get
            {
                // Created once through the catalogization registry for this group and then reused.
                return (_securityMember ?? (_securityMember = MembersFactory.CreateCalculatedMemberWeakObject(this,
                    DeriveSecurity, "Security"))).Value;
            }
        }

        private ICalculatedMember<IStructureSecurityStorable> StructureSecurityStorableMember
        {
            get
            {
                // Wraps SecurityStorable as a calculated member listening to the SecurityStorable
                // member proxy; that name is raised by ProcessMemberChangedEvent whenever the
                // data's Security member changes.
                return _structureSecurityStorableMember ?? (_structureSecurityStorableMember =
                    MembersFactory.CreateCalculatedMemberWeakModelObject(this,
                        DeriveStructureSecurityStorable, SubscribeStructureSecurityStorable,
                        "StructureSecurityStorable"));
            }
        }

        /// <summary>
        /// Защита элементов каталога как структурной единицы для провайдера данных.
        /// </summary>
        public IStructureSecurityStorable StructureSecurityStorable
        {
            get { return StructureSecurityStorableMember.Value; }
        }

        /// <summary>
        /// Устанавливает к какому понятию относится точка зрения.
        /// </summary>
        public IModelCollection<IConceptAppointer> SubAppointers
        {
            get
            {
                // The values come from ViewpointGroups, but the subscription is on ChildNodes;
                // both draw from the same child nodes of the data.
                return
                    _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _subAppointersMember, this,
                        DeriveSubAppointings, SubscribeSubAppointings, "SubAppointers").Collection;
            }
        }

        /// <summary>
        /// Получает все объекты, имеющие назначения понятий.
        /// </summary>
        public IModelCollection<IPropertyOwner> Realizers
        {
            get
            {
                // The realizers are the viewpoints of this group, and the Viewpoints collection is
                // both the source and the publisher.
                return
                    _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _realizersMember, this,
                        DeriveRealizers, SubscribeRealizers, "Realizers").Collection;
            }
        }

        /// <summary>
        /// Рантайм-класс объекта владения.
        /// </summary>
        public IRunTimeClass RealizersRunTimeClass
        {
            // Matches Realizers: every realizer is a viewpoint, so the viewpoint data class is
            // reported.
            get { return ViewpointData.RunTimeClass(); }
        }

        /// <summary>
        /// Устанавливает к какой формуле относится точка зрения.
        /// </summary>
        public IModelCollection<IFormulaAppointer> SubFormulaAppointers
        {
            get
            {
                // Keeps only the child nodes that are formula appointers, refreshed on any
                // ChildNodes change.
                return
                    MembersFactory.EnsureCalculatedCollectionMember(ref _subFormulaAppointersMember, this,
                        DeriveSubFormulaAppointers, SubscribeSubFormulaAppointers, "SubFormulaAppointers").Collection;
            }
        }

        private ICalculatedMember<IConceptAppointer> SuperAppointerMember
        {
            get
            {
                // Recomputed on BaseParentGroup or BaseCatalog changes; DeriveSuperAppointer picks
                // the parent group or, for a top-level group, the catalog.
                return _superAppointerMember ?? (_superAppointerMember = MembersFactory.CreateCalculatedMemberWeakObject(this,
                    DeriveSuperAppointer, "SuperAppointer", SubscribeSuperAppointer));
            }
        }

        /// <summary>
        /// Родитель назначения.
        /// </summary>
        public IConceptAppointer SuperAppointer
        {
            get { return SuperAppointerMember.Value; }
        }

        /// <summary>
        /// Получает индекс назначенного понятия.
        /// </summary>
        /// <param name="appointedConcept">Назначение понятия.</param>
        /// <returns>Индекс назначения понятия в массиве.</returns>
        public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
        {
            return _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept);
        }

        /// <summary>
        /// Перемещает назначения на определенную позицию.
        /// </summary>
        /// <param name="oldIndex">Старый индекс.</param>
        /// <param name="index">Новый индекс.</param>
        public void CustomizedAppointedConceptMove(int oldIndex, int index)
        {
            _conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index);
        }

        /// <summary>
        /// Получает коллекцию понятий, выбранных для автоматического назначения.
        /// </summary>
        /// <returns>Коллекция понятий, выбранных для автоматического назначения.</returns>
        public IEnumerable<IConcept> GetAutoAppointedConcepts()
        {
            return _conceptAppointerBehavior.GetAutoAppointedConcepts();
        }

        /// <summary>
        /// Добавляет назначение понятия под вопросом.
        /// </summary>
        /// <param name="appointedConcept">Назначение понятия.</param>
        /// <param name="useSort">Признак необходимости отсортировать концепции перед применением.</param>
        public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
        {
            _conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort);
        }

        /// <summary>
        /// Удаляет назначения под вопросом.
        /// </summary>
        /// <param name="appointedConcept">Назначение понятия.</param>
        /// <param name="remove">Параметр, указывающий на необходимость полного удаления элемента из БД.</param>
        public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false)
        {
            _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, remove);
        }

        /// <summary>
        /// Перемещает назначенное понятие.
        /// </summary>
        /// <param name="appointedConcept">Назначенное понятие.</param>
        public void MoveAppointedConcept(IAppointedConcept appointedConcept)
        {
            _conceptAppointerBehavior.MoveAppointedConcept(appointedConcept);
        }

        /// <summary>
        /// Получает коллекцию предопределённых понятий, которым после создания принудительно назначается элемент каталога.
        /// </summary>
        /// <returns>Коллекция предопределённых понятий.</returns>
        public IList<IConcept> GetPredefinedConcepts()
        {
            return _conceptAppointerBehavior.GetPredefinedConcepts();
        }

        /// <summary>
        /// Получает индекс назначенного понятия.
        /// </summary>
        /// <param name="appointedConcept">Назначение понятия.</param>
        /// <returns>Индекс назначения понятия в массиве.</returns>
        public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept)
        {
            return _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept);
        }

        /// <summary>
        /// Перемещает назначения данных на определенную позицию.
        /// </summary>
        /// <param name="oldPosition">Старый индекс.</param>
        /// <param name="newPosition">Новый индекс.</param>
        public void AppointedConceptDataMove(int oldPosition, int newPosition)
        {
            _conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition);
        }

        /// <summary>
        /// Получает назначение понятия.
        /// </summary>
        /// <param name="concept">Понятие.</param>
        /// <returns>Назначение понятия или его значение по умолчанию.</returns>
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

        IGroupWithSecurityData IGroupWithSecurity.Data
        {
            get { return Data; }
        }

        private ICalculatedMember<IFormulaAppointer> SuperFormulaAppointerMember
        {
            get
            {
                // Same pattern as the concept super-appointer, but the weak-model-object variant
                // of the factory is used.
                return _superFormulaAppointerMember ?? (_superFormulaAppointerMember = MembersFactory.CreateCalculatedMemberWeakModelObject(this,
                    DeriveSuperFormulaAppointer, SubscribeSuperFormulaAppointer, "SuperFormulaAppointer"));
            }
        }

        /// <summary>
        /// Родитель назначения формул.
        /// </summary>
        public IFormulaAppointer SuperFormulaAppointer
        {
            get { return SuperFormulaAppointerMember.Value; }
        }

        /// <summary>
        /// Настройки таблицы.
        /// </summary>
        public IInheritableTableSettings TableSettingsStorable
        {
            // Wraps the data's stored table settings through the ownership factory on each read;
            // the setter keeps value?.Data, so null clears the stored settings.
            get { return _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateInheritableTableSettings(Data.TableSettings); }
            set { Data.TableSettings = value?.Data; }
        }

        private ICalculatedMember<IUserTableSettings> TableSettingsForCurrentUserMember
        {
            get
            {
                // Derived by the table behavior and refreshed through the publisher that behavior
                // supplies.
                return _tableSettingsForCurrentUserMember ?? (_tableSettingsForCurrentUserMember =
                    MembersFactory.CreateCalculatedMemberWeakModelObject(this,
                        DeriveTableSettingsForCurrentUser, SubscribeTableSettingsForCurrentUser,
                        "TableSettingsForCurrentUser"));
            }
        }

        /// <summary>
        /// Параметры представления таблицы для текущего пользователя.
        /// </summary>
        public IUserTableSettings TableSettingsForCurrentUser
        {
            get { return TableSettingsForCurrentUserMember.Value; }
        }

        /// <summary>
        /// Пользователи, у которых имеются свои настройки таблицы объекта в БД.
        /// </summary>
        public IModelCollection<IUser> UsersWithOwnTableSettings
        {
            get
            {
                // Stored wrapper over the data's user collection, for the users that have their
                // own table settings.
                return
                    ((IBaseCollectionWrappingMember<IUser>)
                        MembersFactory.EnsureStoredCollectionMember(ref _userMember, Data.User, this,
                            "UsersWithOwnTableSettings")).Collection;
            }
        }

        /// <summary>
        /// Обеспечивает определенного пользователя.
        /// </summary>
        /// <param name="obj">Пользователь.</param>
        /// <returns>Настройки таблицы объекта пользователя.</returns>
        public IUserTableSettings EnsureRoleUser(IUser obj)
        {
            // Role lookups by user are answered by the data object and wrapped by the ownership
            // factory; a null user becomes null data before the call.
            return
                _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUserTableSettings(
                    Data.EnsureRoleUser(obj?.Data));
        }

        /// <summary>
        /// Возвращает определенного пользователя.
        /// </summary>
        /// <param name="obj">Пользователь.</param>
        /// <returns>Настройки таблицы объекта пользователя.</returns>
        public IUserTableSettings GetRoleUser(IUser obj)
        {
            return
                _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUserTableSettings(
                    Data.GetRoleUser(obj?.Data));
        }

        /// <summary>
        /// Отменяет назначение настроек для определенного пользователя.
        /// </summary>
        /// <param name="obj">Пользователь.</param>
        /// <returns>Признак, был ли отменено назначение настроек для определенного пользователя или нет.</returns>
        public bool RemoveRoleUser(IUser obj)
        {
            // Returns the data object's answer as to whether a user role was removed.
            return Data.RemoveRoleUser(obj?.Data);
        }

        /// <summary>
        /// Данные всех пользовательских настроек таблицы объекта владения.
        /// </summary>
        public IModelCollection<IUserTableSettings> UserTableSettingsData
        {
            get
            {
                return
                    ((IBaseCollectionWrappingMember<IUserTableSettings>)
                        MembersFactory.EnsureStoredCollectionMember(ref _userTableSettingsDataMember, Data.UserTableSettingsData, this,
                            "UserTableSettingsData")).Collection;
            }
        }

        /// <summary>
        /// Получает коллекцию подгрупп.
        /// </summary>
        public IModelCollection<IViewpointGroup> ChildGroups
        {
            get
            {
                // Wraps Data.ChildNodes under the member name ChildGroups; ViewpointGroups below
                // wraps the same data collection under another name and keeps its own member
                // field.
                return
                    ((IBaseCollectionWrappingMember<IViewpointGroup>)
                        MembersFactory.EnsureStoredCollectionMember(ref _childGroupsMember, Data.ChildNodes, this,
                            "ChildGroups")).Collection;
            }
        }

        /// <summary>
        /// Получает коллекцию точек зрения.
        /// </summary>
        public IModelCollection<IViewpoint> Viewpoints
        {
            get
            {
                // Stored wrapper over the data's viewpoint collection; Realizers,
                // ChildSecuritableElements, GetFormulaAppointedOwners and the scope code all read
                // it.
                return
                    ((IBaseCollectionWrappingMember<IViewpoint>)
                        MembersFactory.EnsureStoredCollectionMember(ref _viewpointsMember, Data.Viewpoints, this,
                            "Viewpoints")).Collection;
            }
        }

        /// <summary>
        /// Завершает создание объекта.
        /// </summary>
        public void CompleteCreate()
        {
            // Old and new parent are the same object here, so BeforeSetValueParentNode skips its
            // cleanup and only the base logic runs; the After call that follows links appointments
            // to the parent group when there is one.
            BeforeSetValueParentNode(BaseParentGroup, BaseParentGroup);
            AfterSetValueParentNode(BaseParentGroup);
            // Rights are recalculated last, once the parent links above are in place.
            Security.RecalculateAllRights();
        }

        /// <summary>
        /// Подготавливает объект к удалению.
        /// </summary>
        public void PrepareDelete()
        {
            // Mirrors Init: the sequence created there for this Id is deleted here.
            _registry.CommonModelRegistry.DeleteSequence(Id);
        }

        /// <summary>
        /// Добавляет понятие и задаёт параметры подстановки понятия в коллекцию его дочерних элементов.
        /// </summary>
        /// <param name="concept">Назначаемое для объекта понятие.</param>
        /// <param name="options">Параметр подстановки понятия в коллекцию дочерних элементов.</param>
        /// <returns>Назначенное понятие.</returns>
        public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
        {
            return _conceptAppointerBehavior.AddConcept(concept, options);
        }

        /// <summary>
        /// Отменяет назначение понятия и автоматическое заполнение коллекции дочерних элементов.
        /// </summary>
        /// <param name="concept">Отменяемое понятие.</param>
        /// <returns>Признак отмены назначения понятия.</returns>
        public bool RemoveConcept(IConcept concept)
        {
            return _conceptAppointerBehavior.RemoveConcept(concept);
        }

        /// <summary>
        /// Отменяет назначение понятия и автоматическое заполнение коллекции дочерних элементов с учетом того, что элемент
        /// является собственной реализацией.
        /// </summary>
        /// <param name="concept">Отменяемое понятие.</param>
        /// <returns>Признак отмены назначения понятия для случаев, когда элемент является собственной реализацией.</returns>
        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);
        }

        /// <summary>
        /// Создаёт очередной узел потомка в каталоге точек зрения.
        /// </summary>
        /// <param name="name">Значение поля Имя.</param>
        /// <returns>Созданный элемент каталога.</returns>
        public override IBaseGroup CreateNode(string name)
        {
            // The base-level node creation is routed to the viewpoint registry, so a sub-group
            // created through BaseGroup is a viewpoint group.
            return CreateViewpointCatalogNode(name);
        }

        /// <summary>
        /// Добавляет в текущую группу подгруппу, подставляя значения полей по умолчанию.
        /// </summary>
        /// <param name="name">Значение поля Имя.</param>
        /// <returns>Теневой объект подгруппы.</returns>
        /// <exception cref="ArgumentNullException">Не задано имя.</exception>
        /// <exception cref="InvalidOperationException">
        /// Значение поля также используется для Свойства или Понятия или Точки зрения.
        /// </exception>
        /// <exception cref="InvalidOperationException">Группа не находится в каталоге.</exception>
        /// <exception cref="ArgumentException">
        /// В структурах проекта НТД из плагина IBase не должно быть вложенности выше 2.
        /// </exception>
        /// <exception cref="ChildProtectedException">Группа является служебной.</exception>
        public IViewpointGroup CreateViewpointCatalogNode(string name)
        {
            // The checks listed above are carried out by the viewpoint package registry, which
            // receives this group as the parent.
            return _registry.ViewpointPackageRegistry.CreateViewpointCatalogNode(this, name);
        }

        /// <summary>
        /// Добавляет в текущую группу подгруппу, подставляя значения полей по умолчанию, но используя явно указанный 
        /// идентификатор.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="name">Значение поля Имя.</param>
        /// <returns>Теневой объект подгруппы.</returns>
        /// <exception cref="ArgumentNullException">Не задано имя.</exception>
        /// <exception cref="InvalidOperationException">
        /// Значение поля также используется для Свойства или Понятия или Точки зрения.
        /// </exception>
        /// <exception cref="InvalidOperationException">Группа не находится в каталоге.</exception>
        /// <exception cref="ArgumentException">
        /// В структурах проекта НТД из плагина IBase не должно быть вложенности выше 2.
        /// </exception>
        /// <exception cref="ChildProtectedException">Группа является служебной.</exception>
        public IViewpointGroup CreateViewpointCatalogNode(Guid id, string name)
        {
            // As above, but the caller chooses the new group's identifier.
            return _registry.ViewpointPackageRegistry.CreateViewpointCatalogNode(id, this, name);
        }

        public void Init(string name)
        {
            // Name is set before the sequence is created; PrepareDelete removes that sequence
            // again.
            Name = name;
            // One sequence per group, keyed by the group's Id.
            _registry.CommonModelRegistry.CreateSequence(Id);
        }

        public IViewpoint CreateViewpoint(Guid id, string name, byte protection)
        {
            // The registry creates the viewpoint under this group with the given id and name.
            var instance = _registry.ViewpointPackageRegistry.CreateViewpoint(id, this, name);
            // Protection is set before auto-appointment, so the viewpoint is fully set up when
            // concepts are realized on it.
            instance.SetProtection(protection);
            // Gives the new viewpoint this group's auto-appointed concepts right away.
            InsertViewpoint(instance);
            return instance;
        }

        public IViewpoint CreateViewpoint(string name, byte protection)
        {
            // Fresh ids come from the comb-GUID helper.
            return CreateViewpoint(CombGuidHelper.NewGuid(), name, protection);
        }

        /// <summary>
        /// Ресурс.
        /// </summary>
        public IReference StructureItemReference
        {
            // Null when the group is in no catalog, because of the conditional access.
            get { return ParentCatalog?.Reference; }
        }

        /// <summary>
        /// Тень группы с интерфейсом для защиты её элементов.
        /// </summary>
        public ICatalogWithSecurity CatalogWithSecurity
        {
            // The parent catalog serves as the security catalog for the group's elements.
            get { return ParentCatalog; }
        }

        /// <summary>
        /// Имя дочерних защищаемых элементов.
        /// </summary>
        public string ChildSecuritableElementsMemberName
        {
            // Member name of the secured children, matching ChildSecuritableElements, which
            // returns Viewpoints.
            get { return "Viewpoints"; }
        }

        /// <summary>
        /// Имя в многокаталогном объекте.
        /// </summary>
        public string MulticatalogedElementMemberName
        {
            // A fixed null for this kind of group.
            get { return null; }
        }

        /// <summary>
        /// Коллекция дочерних защищаемых элементов.
        /// </summary>
        public IEnumerable<ISecuritableElement> ChildSecuritableElements
        {
            // Viewpoints are the secured elements; sub-groups are listed through
            // ChildrenSecuritableStructureItems.
            get { return Viewpoints; }
        }

        /// <summary>
        /// Признак, что группа является упорядоченной.
        /// </summary>
        public bool IsOrdered
        {
            // Fixed flags for this kind of group; none of them reads instance state.
            get { return false; }
        }

        public bool HasExtraData
        {
            get { return false; }
        }

        public bool FastContains
        {
            get { return true; }
        }

        public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where TPropertyOwner : IPropertyOwner
        {
            // Counts are cached per group identifier and owner type in the caller's temporary
            // cache, so repeated calls during one scope operation query only once.
            var thisId = Identifier;
            int count;
            // On a cache hit the stored count is returned and no query runs.
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(thisId, out count))
                return count;
            // Sums the counts of every query the query system builds for this group as scope;
            // queries counting 3 and 5 give 8.
            count = _registry.QueriesSystem.RequestViewpointGroupAsScopeQueriesWhereViewpointGroupIsIn<TPropertyOwner>(
                new List<IViewpointGroup> { this })
                .Sum(query => query.Count());
            // The computed count is stored before returning, so the next call with the same cache
            // hits.
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(thisId, count);
            return count;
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
            return _registry.QueriesSystem.RequestViewpointGroupsScopeContracts(this);
        }

        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            // An iterator: none of this code runs until the caller starts enumerating.
            var ownerType = new PropertyOwnerType(typeof (T));
            // Shared across the viewpoint batches and both child-group passes; HashSet.Add returns
            // false for an item already seen, so using it in Where drops items that are already
            // seen.
            var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
            // Only the interface type, viewpoints and table property rows can be members of this
            // scope; for any other owner type the sequence is empty.
            if (!ownerType.IsInterface && !ownerType.IsViewpoint && !ownerType.IsTablePropertyRow)
                yield break;
            // Sub-groups and viewpoints are filtered the same way: alive and accepted by the main
            // objects filter; ToList fixes each list before any batch is yielded.
            List<IViewpointGroup> childGroups =
                ChildNodes.Where(t => t.IsAlive).Where(t => _registry.MainObjectsFilter.ShouldBeShown(t))
                    .OfType<IViewpointGroup>()
                    .ToList();
            List<IViewpoint> viewpoints = Viewpoints.Where(t => t.IsAlive)
                .Where(t => _registry.MainObjectsFilter.ShouldBeShown(t))
                .ToList();
            // An interface owner type passes both this branch and the table-row branch below, so
            // it receives viewpoints and rows alike.
            if (ownerType.IsInterface || ownerType.IsViewpoint)
            {
                // Each visible viewpoint becomes a scope item; the Where records it in the set and
                // keeps it only if it was not yet there, and ToList applies this at once.
                List<IPropertyOwnerScopeItem> elements = viewpoints.Select(t => new PropertyOwnerScopeItem(t, _registry.CommonModelRegistry.ObjectIdGenerator)).Where(t => outScopeItems.Add(t))
                    .ToList<IPropertyOwnerScopeItem>();
                // Empty batches are never yielded, so a group with no visible viewpoints
                // contributes nothing here before recursing.
                if (elements.Count > 0) yield return elements;
                // Sub-groups are then visited for viewpoints, their batches filtered against the
                // same set.
                foreach (var scopeItem in GetScopeItemsForChildGroups<IViewpoint>(childGroups, outScopeItems))
                    yield return scopeItem;
            }
            if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
            {
                // Rows of viewpoints appointed through concepts come first, then rows assigned
                // directly; these batches from the behavior are yielded as given, without passing
                // through the set.
                foreach (var elements in _propertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(viewpoints))
                {
                    if (elements.Count > 0)
                        yield return elements;
                }
                foreach (var elements in _propertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(viewpoints))
                {
                    if (elements.Count > 0)
                        yield return elements;
                }
                // Finally each sub-group is visited for table property rows.
                foreach (var scopeItem in GetScopeItemsForChildGroups<ITablePropertyRow>(childGroups, outScopeItems))
                    yield return scopeItem;
            }
        }

        private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsForChildGroups<T>(
            IEnumerable<IViewpointGroup> childGroups, HashSet<IPropertyOwnerScopeItem> outScopeItems)
            where T : class, IPropertyOwner
        {
            // One fresh temporary cache is shared by all sub-groups of this call, not the caller's
            // cache.
            var scopesCache = new ScopeTemporaryCacheInformation();
            // Recurses into each child group's GetScopeItems, then filters every batch against the
            // shared set so an item reached twice is yielded only the first time.
            foreach (IViewpointGroup childGroup in childGroups)
                foreach (IList<IPropertyOwnerScopeItem> elements in
                    childGroup.GetScopeItems<T>(scopesCache).Select(t => t.Where(outScopeItems.Add).ToList()))
                {
                    // A batch that is empty after filtering is dropped.
                    if (elements.Count > 0) yield return elements;
                }
        }

        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            // Enumeration and scope-item queries are handed to the scope behavior; the overloads
            // without a cache pass a new ScopeTemporaryCacheInformation.
            return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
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

        public IList<IConceptPropertySource> GetAllDefaultConceptPropertySources()
        {
            return _structureItemWithCustomizableTableBehavior.GetAllDefaultConceptPropertySources();
        }

        public void OnTableSettingsChanged(bool forceRecursive)
        {
        }

        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(
            ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            // The cache is keyed by this group's identifier, so the lambda runs only when no list
            // is cached yet.
            return cache.GetOrCreate(Identifier, () =>
            {
                var result = new List<CoreObjectIdentifier>();
                IPropertiesModelQueriesSystem querySystem = _registry.QueriesSystem;
                // Each scope query is made distinct before executing, and the identifiers of all
                // queries are appended in order into one list.
                foreach (var searchQuery in querySystem.RequestViewpointGroupAsScopeQueriesWhereViewpointGroupIsIn<T>(new List<IViewpointGroup> { this }))
                    result.AddRange(SearchExtensions.Distinct(searchQuery).Execute());
                return result;
            });
        }


        public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // Lazy filter: each item is tested when the result is enumerated, by checking the
            // owner it carries.
            return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
        }

        private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            // A viewpoint is inside when its own group is this group or has this group among its
            // ancestors; a viewpoint with no group is outside.
            var viewpoint = propValueOwner as IViewpoint;
            if (viewpoint != null)
            {
                var viewpointGroup = viewpoint.OwnerGroup;
                return viewpointGroup != null
                    ? viewpointGroup.Id == Id || viewpointGroup.AllParentNodes.Contains(this)
                    : false;
            }
            // A table property row belongs wherever its owner belongs, so the check recurses on
            // the owner; a row owned by a viewpoint of a sub-group counts as inside.
            var tableRow = propValueOwner as ITablePropertyRow;
            if (tableRow != null)
                return ContainsPropertyValueOwner(tableRow.Owner);
            // Any other owner type is never in this scope.
            return false;
        }

        public bool Contains(IPropertyOwner propertyOwner,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
        }

        public bool Contains(IPropertyOwner propertyOwner)
        {
            // Convenience overload with a new temporary cache for a single check.
            return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
        }

        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
        }

        public void Traverse(int level)
        {
            _propertyValueOwnersScopeBehavior.Traverse(level);
        }

        public IAppointedConcept AddConcept(IConcept concept)
        {
            // The one-argument form always uses AutoAddToElements.
            return AddConcept(concept, AppointedConceptOptions.AutoAddToElements);
        }

        public void RecalculateUniqueIdForInheritors()
        {
            // The behavior recalculates for this group first, then each direct viewpoint
            // recalculates its own unique id.
            _ableToHaveClassIdBehavior.RecalculateUniqueIdForInheritors(this);
            foreach (IViewpoint viewpoint in Viewpoints)
                viewpoint.RecalculateUniqueId();
        }

        public string GetEffectiveClassId()
        {
            return _ableToHaveClassIdBehavior.GetEffectiveClassId(this);
        }

        public LocationableObjectInfo LocationableObjectInfo
        {
            // A new info object is built on each read.
            get { return new ViewpointCatalogNodeLocationableObjectInfo(this); }
        }

        public string GetDefaultLocation()
        {
            return _locateableApiObjectBehavior.GetDefaultLocation();
        }

        #region Overrides of BaseGroup

        /// <summary>
        /// Only a viewpoint group becomes the new super-appointing here; a move to catalog level is
        /// handled in AfterSetValueWhereRootNode.
        /// </summary>
        protected override void AfterSetValueParentNode(IBaseGroup value)
        {
            var newParent = value as IViewpointGroup;
            if (newParent != null)
            {
                _conceptAppointerBehavior.SetNewSuperAppointing(newParent);
            }
            // Base handling runs before the structure-security notice, so security sees the new
            // parent; the conditional access skips the notice if the cast result is null.
            base.AfterSetValueParentNode(value);

            ((IStructureSecurityStorable) SecurityStorable)?.StructureSecurity.OnSecuritableItemParentChanged();
        }

        #endregion

        protected override void AfterSetValueWhereRootNode(IBaseCatalog value)
        {
            // A catalog that is a concept appointer becomes the super-appointing for a group
            // placed at its root.
            var viewpointCatalog = value as IConceptAppointer;
            if (viewpointCatalog != null)
            {
                _conceptAppointerBehavior.SetNewSuperAppointing(viewpointCatalog);
            }
            base.AfterSetValueWhereRootNode(value);
        }

        private string BeforeSetValueClassId(string value)
        {
            // Whatever the behavior returns, possibly adjusted, is what the ClassId setter stores.
            return _ableToHaveClassIdBehavior.ValidateClassId(value);
        }

        #region Overrides of BaseGroup

        protected override IBaseGroup BeforeSetValueParentNode(IBaseGroup oldValue, IBaseGroup value)
        {
            // Cleanup only runs when the parent really changes, so CompleteCreate, which passes
            // the same parent twice, removes nothing.
            if (oldValue != value)
            {
                var oldParentGroup = oldValue as IViewpointGroup;
                if (oldParentGroup != null)
                {
                    // Every appointed concept of the old parent group is removed from this group's
                    // overlapped appointments with the full-removal flag set, before the base
                    // switches the parent.
                    foreach (IAppointedConcept appointedConcept in oldParentGroup.AllAppointedConcepts)
                        _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, true);
                }
            }
            // The base decides which parent is actually applied and that value is returned.
            return base.BeforeSetValueParentNode(oldValue, value);
        }

        protected override IBaseCatalog BeforeSetValueWhereRootNode(IBaseCatalog oldValue, IBaseCatalog value)
        {
            // Same cleanup when the root catalog changes, using the old catalog's appointed
            // concepts if it is a concept appointer.
            if (oldValue != value)
            {
                var oldConceptAppointer = oldValue as IConceptAppointer;
                if (oldConceptAppointer != null)
                {
                    foreach (IAppointedConcept appointedConcept in oldConceptAppointer.AllAppointedConcepts)
                        _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, true);
                }
            }
            return base.BeforeSetValueWhereRootNode(oldValue, value);
        }

        #endregion

        private IEnumerable<IAppointedFormula> DeriveAllAppointedFormulas()
        {
            return _formulaAppointerBehavior.DeriveAllAppointedFormulas();
        }

        private IEnumerable<IStructureItemWithSecurity> DeriveAllParentItems()
        {
            // The ancestor chain cast to the security interface; it feeds AllParentItems.
            return AllParentNodes.Cast<IStructureItemWithSecurity>();
        }

        private ICustomTableSettings DeriveCustomTableSettings()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveCustomTableSettings();
        }

        private IHierarchicalTableSettings DeriveTableSettings()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveHierarchicalTableSettings();
        }

        private IStructureItemWithSecurity DeriveParentStructureItemWithSecurity()
        {
            // Parent group first, catalog otherwise; the cast is applied to the parent group
            // before the null check.
            return (IStructureItemWithSecurity) BaseParentGroup ?? ParentCatalog;
        }

        private IStructureItemWithTableSettings DeriveParentStructureItemWithTableSettings()
        {
            // Same choice as above, with the parent group cast to the viewpoint-group interface.
            return BaseParentGroup != null
                ? (IViewpointGroup) BaseParentGroup
                : ParentCatalog;
        }

        private IGroupSecurity DeriveSecurity()
        {
            // The registry builds the group security for this group; the Security member caches
            // it.
            return _registry.CatalogizationPackageRegistry.CreateGroupSecurity(this);
        }

        private IStructureSecurityStorable DeriveStructureSecurityStorable()
        {
            // Reads SecurityStorable, which is rebuilt by the factory on each read.
            return SecurityStorable;
        }

        private IEnumerable<IConceptAppointer> DeriveSubAppointings()
        {
            // Sub-groups are the concept sub-appointers; viewpoints are not.
            return ViewpointGroups;
        }

        private IEnumerable<IPropertyOwner> DeriveRealizers()
        {
            return Viewpoints;
        }

        private IEnumerable<IFormulaAppointer> DeriveSubFormulaAppointers()
        {
            // Keeps only the child nodes that are formula appointers.
            return ChildNodes.OfType<IFormulaAppointer>();
        }

        private IConceptAppointer DeriveSuperAppointer()
        {
            // A top-level group reports its catalog; a nested group reports its parent only if
            // that parent is a concept appointer, and null otherwise.
            return BaseParentGroup == null ? ParentCatalog : BaseParentGroup as IConceptAppointer;
        }

        private IFormulaAppointer DeriveSuperFormulaAppointer()
        {
            // Parent group first, catalog when there is no parent group.
            return (IFormulaAppointer) BaseParentGroup ?? ParentCatalog;
        }

        private bool DeriveTableSettingsAreOverriddenForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveTableSettingsAreOverriddenForCurrentUser();
        }

        private IUserTableSettings DeriveTableSettingsForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveTableSettingsForCurrentUser();
        }

        private bool ReverseDeriveTableSettingsAreOverriddenForCurrentUser(bool value)
        {
            // The value is handed to the table behavior; returning true reports the write as
            // handled to the calculated member.
            _structureItemWithCustomizableTableBehavior.ReverseDeriveTableSettingsAreOverriddenForCurrentUser(value);
            return true;
        }

        private IList<IPublisher> SubscribeAllAppointedFormulas()
        {
            return _formulaAppointerBehavior.SubscribeAllAppointedFormulas();
        }

        private IPublisher SubscribeAllParentItems()
        {
            // The same ancestor collection that DeriveAllParentItems reads.
            return AllParentNodes;
        }

        private IList<IPublisher> SubscribeParentStructureItemWithSecurity()
        {
            // Both security and table-settings parents listen to BaseParentGroup and
            // ParentCatalog.
            return new IPublisher[]
            {
                new MemberProxy(this, "BaseParentGroup"), new MemberProxy(this, "ParentCatalog")
            };
        }

        private IList<IPublisher> SubscribeParentStructureItemWithTableSettings()
        {
            return new IPublisher[]
            {
                new MemberProxy(this, "BaseParentGroup"), new MemberProxy(this, "ParentCatalog")
            };
        }

        private IPublisher SubscribeStructureSecurityStorable()
        {
            // Tied to the name raised when the data's Security member changes.
            return new MemberProxy(this, "SecurityStorable");
        }

        private IPublisher SubscribeSubAppointings()
        {
            // Sub-appointers and sub-formula-appointers both refresh on any change to ChildNodes.
            return ChildNodes;
        }

        private IPublisher SubscribeRealizers()
        {
            return Viewpoints;
        }

        private IPublisher SubscribeSubFormulaAppointers()
        {
            return ChildNodes;
        }

        private IList<IPublisher> SubscribeSuperAppointer()
        {
            // Both super-appointers listen to BaseParentGroup and BaseCatalog.
            return new IPublisher[]
            {
                new MemberProxy(this, "BaseParentGroup"), new MemberProxy(this, "BaseCatalog")
            };
        }

        private IList<IPublisher> SubscribeSuperFormulaAppointer()
        {
            return new IPublisher[]
            {
                new MemberProxy(this, "BaseParentGroup"), new MemberProxy(this, "BaseCatalog")
            };
        }

        private IPublisher SubscribeTableSettingsAreOverriddenForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.SubscribeTableSettingsAreOverriddenForCurrentUser();
        }

        private IPublisher SubscribeTableSettingsForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.SubscribeTableSettingsForCurrentUser();
        }

        IAbleToHaveIconData IAbleToHaveIcon.Data
        {
            get { return Data; }
        }

        IStructureItemData IStructureItem.Data
        {
            get { return Data; }
        }

        #region Overrides of BaseGroup

        public override void SignAllDerived()
        {
            // After the base, the single-valued calculated members are asked to subscribe to their
            // publishers; collection members are not listed.
            base.SignAllDerived();
            ParentStructureItemWithSecurityMember.SubscribeValue();
            ParentStructureItemWithTableSettingsMember.SubscribeValue();
            StructureSecurityStorableMember.SubscribeValue();
            SuperAppointerMember.SubscribeValue();
            SuperFormulaAppointerMember.SubscribeValue();
            TableSettingsForCurrentUserMember.SubscribeValue();
            TableSettingsAreOverriddenForCurrentUserMember.SubscribeValue();
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Maps data member names to the wrapper property names that listeners know; each case
            // is one-to-one.
            switch (memberName)
            {
                // The data names the flag ReverseHierarchy while the wrapper calls it
                // IsReverseOrder.
                case "ReverseHierarchy":
                    OnPropertyChanged("IsReverseOrder");
                    break;
                case "ClassId":
                    OnPropertyChanged("ClassId");
                    break;
                // Changes of stored security, table settings and tree links are reported under the
                // names of the wrapper properties that expose them.
                case "Security":
                    OnPropertyChanged("SecurityStorable");
                    break;
                case "TableSettings":
                    OnPropertyChanged("TableSettingsStorable");
                    break;
                case "ParentNode":
                    OnPropertyChanged("ParentGroup");
                    break;
                case "Catalog":
                    OnPropertyChanged("ParentCatalog");
                    break;
                case "IconCode":
                    OnPropertyChanged("IconCode");
                    break;
            }
        }

        #endregion

        public void InsertViewpoint(IViewpoint viewpoint)
        {
            // Nothing happens for a null viewpoint or when the group has no concepts to
            // auto-appoint.
            if (viewpoint == null)
                return;
            // Duplicate concepts are removed so each is realized once.
            var appointedConcepts = GetAutoAppointedConcepts().Distinct().ToArray();
            if (!appointedConcepts.Any())
                return;

            // The contract count is kept so that a reset event is raised only if something
            // changed.
            var appointmentsBeforeUpdate = viewpoint.RealizedContracts.Count;

            // Notifications are switched off during the loop and switched on again in finally,
            // even if a realization throws.
            viewpoint.DisableNotificationsAssignedConcept();
            try
            {
                foreach (var concept in appointedConcepts)
                    viewpoint.RealizeContract(concept);
            }
            finally
            {
                viewpoint.EnableNotificationsAssignedConcept();
            }

            // If the count went from 2 to 4 a reset event is sent; if it stayed at 2, none is
            // sent.
            if (appointmentsBeforeUpdate != viewpoint.RealizedContracts.Count)
                viewpoint.EmitEventAssignedConceptReset();
        }

        protected override void CopyDataToCopiedCatalogNode(IBaseGroup copyOfTheBaseGroup,
            ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback)
        {
            // The base copies the common node data first; the copy is then cast to a viewpoint
            // group, which throws for any other kind.
            base.CopyDataToCopiedCatalogNode(copyOfTheBaseGroup, options, checkProtectionCallback);
            var viewpointGroup = (IViewpointGroup) copyOfTheBaseGroup;
            // The icon code is always copied; class id and appointed concepts only when their
            // flags are set.
            viewpointGroup.IconCode = IconCode;
            if (options.HasFlag(ClassificationCopyingOptions.ClassId))
            {
                viewpointGroup.ClassId = ClassId;
            }
            if (options.HasFlag(ClassificationCopyingOptions.AppointedConcepts))
            {
                // The traversal order is copied together with the appointed concepts.
                _conceptAppointerBehavior.CopyAppointedConcepts(viewpointGroup);
                viewpointGroup.IsReverseOrder = IsReverseOrder;
            }
        }

        /// <summary>
        /// Коллекция дочерних групп
        /// </summary>
        public IModelCollection<IViewpointGroup> ViewpointGroups
        {
            get
            {
                // Second wrapper over Data.ChildNodes, under the name ViewpointGroups;
                // SubAppointers derives from it.
                return
                    ((IBaseCollectionWrappingMember<IViewpointGroup>)
                        MembersFactory.EnsureStoredCollectionMember(ref _viewpointGroupsMember, Data.ChildNodes, this,
                            "ViewpointGroups")).Collection;
            }
        }

        #region Implementation of IDeleteable

        void IDeleteable.Delete()
        {
            // Deletion through the interface is the base group's delete.
            base.Delete();
        }

        #endregion
    }
}
