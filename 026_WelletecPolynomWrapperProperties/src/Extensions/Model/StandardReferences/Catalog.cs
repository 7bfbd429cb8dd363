using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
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
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Common.Subscriptions;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    /// <summary>
    /// Модель справочника
    /// </summary>
    public class Catalog : MultiCatalog,
                           ICatalog,
                           ILinkScope,
                           ICatalogWithSecurity,
                           IStructureItemWithTableSettings,
                           IFormulaAppointer,
                           IAbleToHaveClassId
    {

        private readonly ILinkScopeBehavior _linkScopeBehavior;

        //Registry
        private readonly IPropertiesModelRegistry _registry;

        //Members

        // ReSharper disable once RedundantUnassignedFieldInitialization
        private WeakReference<IStoredCollectionMember<IGroup>> _groupsMember = null;
        private WeakReference<IStoredCollectionMember<IGroup>> _rootNodesMember = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data">Данные для модели справочника</param>
        /// <param name="registry">Реестр для модуля атрибутов</param>
        /// <param name="subscriptionsManager">Менеджер подписок</param>
        public Catalog(ICatalogData data,
                       IPropertiesModelRegistry registry,
                       ISubscriptionsManager subscriptionsManager) :
                       base(data, registry, subscriptionsManager)
        {
            _registry = registry;

            // The behavior receives this object during construction, so it must not depend on
            // anything in this class that is assigned after this point.
            _linkScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.
                                 CreateLinkScopeBehavior(this);
        }

        #region Модельные

        /// <summary>
        /// Идентификатор класса для методов Locate
        /// </summary>
        public static string LocationClassId
        {
            // This string must match the class id used by the Locate methods; renaming the data
            // class without updating it breaks location.
            get { return "CatalogData"; }
        }

        /// <summary>
        /// Данные для методов Locate
        /// </summary>
        public static IRunTimeClass LocationDataRunTimeClass
        {
            get { return CatalogData.RunTimeClass(); }
        }

        /// <summary>
        /// Корневые группы
        /// </summary>
        public IModelCollection<IGroup> RootNodes => MembersFactory.EnsureStoredCollectionMember(ref _rootNodesMember, Data.RootNodes, this, nameof(RootNodes)).Collection;

        /// <summary>
        /// Тип данных для методов Locate для дочерних элементов
        /// </summary>
        public override IRunTimeClass RealizersRunTimeClass
        {
            get { return ElementData.RunTimeClass(); }
        }

        /// <summary>
        /// Объект данных для справочника
        /// </summary>
        public new ICatalogData Data
        {
            get { return (ICatalogData)base.Data; }
        }

        #endregion
        #region Методы

        /// <summary>
        /// Уведомить о изменении прикрепленной формулы
        /// </summary>
        /// <param name="appointedFormula">Прикрепленная формула</param>
        public override void OnAppointedFormulaChanged(IAppointedFormula appointedFormula)
        {
            // Notification reaches only the root groups; each group is responsible for passing it
            // further down.
            foreach (var el in RootNodes)
                el.OnAppointedFormulaChanged(appointedFormula);
        }

        /// <summary>
        /// Уведомление об изменении групп таблицы
        /// </summary>
        /// <param name="forceRecursive">Применить рекурсивно к потомкам в любом случае</param>
        public override void OnTableSettingsChanged(bool forceRecursive)
        {
            // для всех корневых групп обновить настройки
            foreach (var group in Groups)
            {
                // The catalog's own table settings are passed down to every group. forceRecursive
                // is not passed on: false is always given to the groups.
                group.OnGroupTableSettingsChangedRecursive(TableSettingsStorable, false);
            }
        }

        #endregion
        #region Интерфейсные

        /// <summary>
        /// Код иконки
        /// </summary>
        public int IconCode
        {
            get { return Data.IconCode; }
            set { Data.IconCode = value; }
        }

        IOwnerScopeData IOwnerScope.Data => Data;

        IScopeData ILinkScope.Data => Data;

        ICatalogWithSecurityData ICatalogWithSecurity.Data => Data;

        IStructureItemWithTableSettingsData IStructureItemWithTableSettings.Data => Data;

        /// <summary>
        /// Описание
        /// </summary>
        public string Description
        {
            get { return Data.Description; }
            // Every value assigned to Description is converted to RTF before being stored, so
            // reading it back returns the RTF form rather than the text that was assigned.
            set { Data.Description = BeforeSetValueDescription(value); }
        }

        /// <summary>
        /// Получить адаптер для скопированного объекта
        /// </summary>
        /// <remarks>
        /// В основном возвращается объект в том виде как он есть. Но, в отдельных случаях (например для формы) необходимо возвратить правое значение ссылки.
        /// </remarks>
        public override IReference DerivedReference
        {
            get
            {
                // NB как ведет себя DerivedObject не до конца понятно. Будем считать, что на справочниках он пока не важен
                // DerivedReference меняет логику именно для линков. Также причина, что даже при Refresh-е справочников, имхо, ссылки они не синхронизируют.
                return Reference;
            }
        }

        /// <summary>
        /// Линки (включая связанные с родительскими)
        /// </summary>
        public IModelCollection<ILinkDefinitionEnd> LinkDefinitionEnds => _linkScopeBehavior.LinkDefinitionEnds;

        /// <summary>
        /// Получить области для результатов обращений (а не для одного обращения)
        /// </summary>
        /// <param name="obj">Конец связи</param>
        /// <returns>Область для результатов обращений (а не для одного обращения)</returns>
        public ILinkDefinitionEndScope EnsureRoleLinkDefinitionEnds(ILinkDefinitionEnd obj)
        {
            return _linkScopeBehavior.EnsureRoleLinkDefinitionEnds(obj);
        }

        /// <summary>
        /// Получить области для результатов обращений (а не для одного обращения)
        /// </summary>
        /// <param name="obj">Конец связи</param>
        /// <returns>Область для результатов обращений (а не для одного обращения)</returns>
        public ILinkDefinitionEndScope GetRoleLinkDefinitionEnds(ILinkDefinitionEnd obj)
        {
            return _linkScopeBehavior.GetRoleLinkDefinitionEnds(obj);
        }

        /// <summary>
        /// Удалить область для результатов обращений (а не для одного обращения)
        /// </summary>
        /// <param name="obj">Конец связи</param>
        /// <returns>True - удалено значение</returns>
        public bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEnd obj)
        {
            return _linkScopeBehavior.RemoveRoleLinkDefinitionEnds(obj);
        }

        /// <summary>
        /// Все позаимствованные области
        /// </summary>
        public IModelCollection<ILinkDefinitionEndScope> LinkDefinitionEndScopeData => _linkScopeBehavior.LinkDefinitionEndScopeData;

        /// <summary>
        /// Эталонная ссылка, относящая к данному элементу
        /// </summary>
        public override IReference Reference
        {
            // A new standard reference wrapper is created on every read, so two reads should not
            // be compared by reference. Assigning null clears the stored data reference.
            get { return _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateStandardReference(Data.StandardReference); }
            set { Data.StandardReference = value == null ? null : value.Data; }
        }

        /// <summary>
        /// Присутствует ли в справочнике данный концепт
        /// </summary>
        /// <param name="concept">Концепт</param>
        /// <returns>True - присутствует</returns>
        public bool Contains(IConcept concept)
        {
            // This always returns false, regardless of which concept is passed in.
            return false;
        }

        /// <summary>
        /// Создать группу
        /// </summary>
        /// <param name="name">Название</param>
        /// <returns>Созданная группа</returns>
        public override IBaseGroup CreateNode(string name)
        {
            return CreateGroup(name);
        }

        /// <summary>
        /// Создать группу
        /// </summary>
        /// <param name="name">Название</param>
        /// <returns>Созданная группа</returns>
        public IGroup CreateGroup(string name)
        {
            return _registry.StandardReferencesPackageRegistry.CreateGroup(this, name);
        }

        /// <summary>
        /// Количество по содержащимся в справочнике объектам (только для конкретного типа TPropertyOwner)
        /// </summary>
        /// <typeparam name="TPropertyOwner">Тип</typeparam>
        /// <param name="scopeTemporaryCacheInformation">Область для кэширования</param>
        /// <returns>Количество по содержащимся в справочнике объектам (только для конкретного типа TPropertyOwner)</returns>
        public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            var identifier = Identifier;
            // The cache is keyed by this catalog's identifier and by TPropertyOwner, so a second
            // call with the same cache and type returns the stored sum without running the queries
            // again.
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(identifier, out var result))
                return result;

            // The catalog's count is the sum of the counts of every query returned for this
            // catalog. When no queries are returned, the result is 0 and that 0 is cached like any
            // other value.
            result = _registry.QueriesSystem.RequestCatalogAsScopeQueriesWhereCatalogIs<TPropertyOwner>(this).Sum(query => query.Count());
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(identifier, result);
            return result;
        }

        /// <summary>
        /// Получить контракты
        /// </summary>
        /// <returns>Контракты</returns>
        public override IList<IContract> GetScopeContracts()
        {
            return _registry.QueriesSystem.RequestCatalogScopeContracts(this);
        }

        /// <summary>
        /// Получить список идентификаторов
        /// </summary>
        /// <typeparam name="T">Тип</typeparam>
        /// <param name="scopeTemporaryCacheInformation">Область для кэширования</param>
        /// <returns>Список идентификаторов</returns>
        public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // Kinds are emitted in a fixed order: elements, then root groups, then groups below
            // them, then link instances, then table rows. An interface type requests every kind.
            // Since outScopeItems deduplicates across all of them, an item seen under an earlier
            // kind is never repeated under a later one.
            var ownerType = new PropertyOwnerType(typeof(T));

            var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
            var rootNodes = GetApplicableRootNodesForGettingScopeItems();

            // This method is an iterator, so nothing runs until the caller enumerates it, and
            // results depend on the root nodes and filter state at that moment. Stopping
            // enumeration early leaves later kinds unvisited.
            if (ownerType.IsInterface || ownerType.IsElement)
            {
                foreach (var scopeItems in GetScopeItemsForRootNodes<IElement>(rootNodes, outScopeItems))
                {
                    yield return scopeItems;
                }
            }

            if (ownerType.IsInterface || ownerType.IsGroup)
            {
                // Root groups themselves are added as scope items before their descendants. Add on
                // the HashSet both filters duplicates and records the item in a single step, and
                // the trailing ToList forces that to happen here rather than lazily later.
                var groupScopeItems = rootNodes
                    .Select(t => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(t, _registry.CommonModelRegistry.ObjectIdGenerator))
                    .Where(t => outScopeItems.Add(t)).ToList();
                if (groupScopeItems.Count > 0)
                    yield return groupScopeItems;

                foreach (var scopeItems in GetScopeItemsForRootNodes<IGroup>(rootNodes, outScopeItems))
                {
                    yield return scopeItems;
                }
            }

            if (ownerType.IsInterface || ownerType.IsLinkInstance)
            {
                foreach (var scopeItems in GetScopeItemsForRootNodes<ILinkInstance>(rootNodes, outScopeItems))
                {
                    yield return scopeItems;
                }
            }

            if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
            {
                foreach (var scopeItems in GetScopeItemsForRootNodes<ITablePropertyRow>(rootNodes, outScopeItems))
                {
                    yield return scopeItems;
                }
            }
        }

        /// <summary>
        /// Скопировать
        /// </summary>
        /// <param name="reference">Эталонная ссылка для копии, в которой необходимо создать копию</param>
        /// <param name="nameOfTheCopy">Новое имя для копии</param>
        /// <param name="options">Параметры копирования</param>
        /// <param name="checkProtectionCallback">Проверка на защищенность</param>
        /// <returns>Копия</returns>
        public ICatalog CopyTo(IReference reference, string nameOfTheCopy, ClassificationCopyingOptions options, ICheckProtectionCallback checkProtectionCallback)
        {
            // Description and icon are always copied. Concepts, class id and groups are copied
            // only when their flag is set in options.
            var standardReferenceCopy = reference.CreateCatalog(nameOfTheCopy);
            standardReferenceCopy.Description = Description;
            standardReferenceCopy.IconCode = IconCode;

            // A concept is added only when the copy does not already hold an appointed concept for
            // that same concept. This keeps repeats from the source, and any concepts
            // CreateCatalog may already have added, from creating duplicates.
            if (options.HasFlag(ClassificationCopyingOptions.AppointedConcepts))
                foreach (var appointedConcept in AllAppointedConcepts)
                {
                    // если концепт не добавлен добавлем его
                    if (!standardReferenceCopy.AllAppointedConcepts.Any(processingAppointedConcept => processingAppointedConcept.Concept == appointedConcept.Concept))
                        standardReferenceCopy.AddConcept(appointedConcept.Concept, appointedConcept.Options);
                }

            if (options.HasFlag(ClassificationCopyingOptions.ClassId))
                standardReferenceCopy.ClassId = ClassId;

            // The reference is read from the copy here, before role entries are examined, so the
            // removal below acts on the copy's own reference.
            var catalogReferenceCopy = standardReferenceCopy.Reference;
            // если исходный справочник системный (как папка в каталоге)
            // удаляем потому как качестве папки воспринимается уже другой справочник
            if (Reference.GetRoleEntry(this) == null)
                // удаляем системный справочник из contents для копии (если это не подкаталог)
                catalogReferenceCopy.RemoveRoleEntry(standardReferenceCopy);

            // Groups are copied last, after the concepts, class id and reference entry are settled
            // on the copy. Each group keeps its own name and receives the same options and
            // protection callback.
            if (options.HasFlag(ClassificationCopyingOptions.Structure))
                // копируем все группы
                foreach (var groupCopy in RootNodes)
                    groupCopy.CopyTo(standardReferenceCopy, groupCopy.Name, options, checkProtectionCallback);

            return standardReferenceCopy;
        }

        /// <summary>
        /// Создать группу
        /// </summary>
        /// <param name="id">Идентификатор</param>
        /// <param name="name">Название</param>
        /// <returns>Созданная группа</returns>
        public IGroup CreateGroup(Guid id, string name)
        {
            return _registry.StandardReferencesPackageRegistry.CreateGroup(id, this, name);
        }

        /// <summary>
        /// Уведомить рекурсивно о изменении прикрепленных концептов
        /// </summary>
        public override void OnAppointedConceptChangedRecursive()
        {
            foreach (var group in Groups)
            {
                group.OnAppointedConceptChangedRecursive();
            }
        }

        /// <summary>
        /// Уведомить рекурсивно об аннулировании наследуемого концепта
        /// </summary>
        /// <param name="concept">Концепт</param>
        public override void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept)
        {
            // Non-inheritable concepts stop here and are not propagated to any group.
            if (concept.IsInheritable)
                foreach (var group in Groups)
                {
                    group.OnAppointedConceptChangedRecursiveIfInheritable(concept);
                }
        }

        /// <summary>
        /// Информация об объекте
        /// </summary>
        public override LocationableObjectInfo LocationableObjectInfo => new ReferenceCatalogLocationableObjectInfo(this);

        IAbleToHaveIconData IAbleToHaveIcon.Data => Data;

        /// <summary>
        /// Группы
        /// </summary>
        public IModelCollection<IGroup> Groups => MembersFactory.EnsureStoredCollectionMember(ref _groupsMember, Data.RootNodes, this, nameof(Groups)).Collection;

        IStructureItemData IStructureItem.Data => Data;

        #endregion
        #region Вспомогательные

        /// <summary>
        /// Only groups that are still alive and that pass the main objects filter take part, so
        /// deleted or hidden root groups contribute no scope items at all.
        /// </summary>
        private List<IGroup> GetApplicableRootNodesForGettingScopeItems()
        {
            return RootNodes
                .Where(t => t.IsAlive)
                .Where(t => _registry.MainObjectsFilter.ShouldBeShown(t))
                .ToList();
        }

        private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsForRootNodes<T>(List<IGroup> rootNodes, HashSet<IPropertyOwnerScopeItem> outScopeItems)
            where T : class, IPropertyOwner
        {
            var scopesCache = new ScopeTemporaryCacheInformation();
            // Each pass builds its own fresh cache, so counts cached while walking one owner kind
            // are never reused for another kind. The shared outScopeItems set drops any item
            // already yielded earlier in the walk, and batches left empty after that filtering are
            // skipped rather than yielded as empty lists.
            return rootNodes
                .SelectMany(rootNode => rootNode.GetScopeItems<T>(scopesCache))
                .Select(scopeItems => scopeItems.Where(outScopeItems.Add).ToList())
                .Where(items => items.Count > 0);
        }

        /// <summary>
        /// Запрос идентификаторов владельца свойства
        /// </summary>
        /// <returns>Идентификаторы владельца свойства. При указании в наследниках инициализировать также и запросы. Не указывать запросы позволяет атрибут оптимизации</returns>
        protected override IEnumerable<ISearchQuery> GetOwnerIdentifiersSearchQuery<T>()
        {
            return _registry.QueriesSystem.RequestCatalogAsScopeQueriesWhereCatalogIs<T>(this);
        }


        /// <summary>
        /// Содержит ли объект-свойства, данный владелец объекта-свойства
        /// </summary>
        /// <param name="propValueOwner">Владелеци объекта-свойства</param>
        /// <returns>Содержит</returns>
        protected override bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            // A link instance belongs to this catalog when either of its linked elements does. A
            // table row is decided by recursing on its owner, so nested rows resolve to whatever
            // owns the top row. Any other owner type counts as not contained.
            switch (propValueOwner)
            {
                case IElement element:
                    return StaticContainsElement(element);

                case ILinkInstance link:
                    return StaticContainsElement(link.SourceLinkableItem.LinkedElement) ||
                           StaticContainsElement(link.DestinationLinkableItem.LinkedElement);

                case IGroup group:
                    // Groups are matched by Id. Elements are matched below by reference equality
                    // of ParentCatalog with this instance.
                    return group.ParentCatalog.Id == Id;

                case ITablePropertyRow repeatingGroupRow:
                    return ContainsPropertyValueOwner(repeatingGroupRow.Owner);

                default:
                    return false;
            }
        }


        private string BeforeSetValueDescription(string value)
        {
            return RtfValueTools.ToRtf(value);
        }

        private bool StaticContainsElement(IElement element)
        {
            // An element is contained when any of its parent groups reports this catalog as its
            // parent catalog. An element with no parent groups is never contained.
            return element.ParentGroups.Any(node => node.ParentCatalog == this);
        }

        #endregion
        #region Обработка уведомлений

        /// <summary>
        /// Обработка уведомлений от участника модели
        /// </summary>
        /// <param name="memberName">Название участника модели, который изменился</param>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // Base handling runs first. This switch then maps data member names to the model
            // property names that listeners observe, so a change to ReverseHierarchy is raised as
            // IsReverseOrder.
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case nameof(ICatalogData.IconCode):
                    OnPropertyChanged(nameof(IconCode));
                    break;
                case nameof(ICatalogData.ReverseHierarchy):
                    OnPropertyChanged(nameof(IsReverseOrder));
                    break;
                case nameof(IMultiCatalogData.ClassId):
                    OnPropertyChanged(nameof(ClassId));
                    break;
                case nameof(ICatalogData.Description):
                    OnPropertyChanged(nameof(Description));
                    break;
                case nameof(ICatalogData.Security):
                    OnPropertyChanged(nameof(SecurityStorable));
                    break;
                case nameof(ICatalogData.StandardReference):
                    // Changing the reference also changes the parent in the structure tree, so
                    // both notifications are raised.
                    OnPropertyChanged(nameof(Reference));
                    OnPropertyChanged(nameof(ParentStructureItem));
                    break;
                case nameof(ICatalogData.TableSettings):
                    OnPropertyChanged(nameof(TableSettingsStorable));
                    break;
            }
        }

        string IAbleToHaveChangeableName.Name { get => Name; set => Name = value; }

        #endregion


    }
}
