using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories
{
    /// <summary>
    /// Таблица фабрики видового экрана
    /// </summary>
    public class ElementFactoryTable : ModelObject, IElementFactoryTable,
        IStructureItemWithTableSettings
    {
        /// <summary>
        /// Префикс должен отделяться от имени
        /// </summary>
        public const string PrefixDelimiter = ":";

        /// <summary>
        /// Исключающий список кодов концептов для создания отображения в таблице
        /// </summary>
        private readonly HashSet<string> _conceptCodesExclusionHashSet = new HashSet<string>
        {
            @"@Method",
            @"@Presentation",
            @"@OldPARTLibPresentationID"
        };

        #region IElementFactoryTable Members

        /// <summary>
        /// Реестр объектной модели
        /// </summary>
        protected IPropertiesModelRegistry Registry;
        private readonly IConceptAppointerBehavior _conceptAppointerBehavior;
        /// <summary>
        /// Member wrappers are held weakly so they can be collected and rebuilt lazily on next
        /// access.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IElementFactoryTableRow>> _elementFactoryTableRowsMember;
        private WeakReference<IStoredCollectionMember<IContractPropertySource>> _coreContractPropertySourceMember;
        private WeakReference<ICalculatedCollectionMember<IContract>> _coreContracts;
        
        /// <summary>
        /// The members factory is read from the registry each time, so it follows the registry's
        /// current one.
        /// </summary>
        protected IMembersFactory MembersFactory => Registry.CommonModelRegistry.MembersFactory;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ElementFactoryTable(IElementFactoryTableData data, ISubscriptionsManager subscriptionsManager,
            IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            Registry = registry;
            // Behaviors are created after Registry is assigned because their factories are reached
            // through it, and they receive this table as owner.
            _conceptAppointerBehavior = Registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptAppointerBehavior(this);
            PropertyValueOwnersScopeBehavior = Registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
            _structureItemWithCustomizableTableBehavior = Registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateStructureItemWithCustomizableTableBehavior(this);
        }

        /// <summary>
        /// Данные свойства.
        /// </summary>
        public new IElementFactoryTableData Data => (IElementFactoryTableData)base.Data;

        #endregion // IElementFactoryTable Members

        #region IStructureItemWithTableSettings Members

        IStructureItemWithTableSettingsData IStructureItemWithTableSettings.Data => Data;

        /// <summary>
        /// Created on first access; the reverse-derive delegate lets the flag be written as well as
        /// read.
        /// </summary>
        private ICalculatedMember<bool> TableSettingsAreOverriddenForCurrentUserMember =>
            _tableSettingsAreOverriddenForCurrentUserMember ??
            (_tableSettingsAreOverriddenForCurrentUserMember = MembersFactory.CreateCalculatedMember(this,
                DeriveTableSettingsAreOverriddenForCurrentUser,
                "TableSettingsAreOverriddenForCurrentUser",
                SubscribeTableSettingsAreOverriddenForCurrentUser,
                ReverseDeriveTableSettingsAreOverriddenForCurrentUser));

        private ICalculatedMember<bool> _tableSettingsAreOverriddenForCurrentUserMember;

        /// <summary>
        /// Примененные настройки конфигурации таблицы для текущего пользователя
        /// </summary>
        public bool TableSettingsAreOverriddenForCurrentUser
        {
            get => TableSettingsAreOverriddenForCurrentUserMember.Value;
            set => TableSettingsAreOverriddenForCurrentUserMember.Value = value;
        }

        /// <summary>
        /// Cобственные настройки конфигурации таблицы
        /// </summary>
        public ICustomTableSettings CustomTableSettings
        {
            get => (_customTableSettingsMember ?? (_customTableSettingsMember = MembersFactory.CreateCalculatedMemberWeakObject(
                            this,
                            DeriveCustomTableSettings,
                            @"CustomTableSettings"))).Value;
        }
        
        /// <summary>
        /// Используемые настройки конфигурации таблицы
        /// </summary>
        public IHierarchicalTableSettings TableSettings
        {
            get => (_tableSettingsMember ?? (_tableSettingsMember = MembersFactory.CreateCalculatedMemberWeakObject(
                this,
                DeriveTableSettings,
                @"TableSettings"))).Value;
        }

        /// <summary>
        /// Родительский объект
        /// </summary>
        public IStructureItemWithTableSettings ParentStructureItemWithTableSettings => null;

        /// <summary>
        /// Хранимые настройки конфигурации таблицы
        /// </summary>
        public IInheritableTableSettings TableSettingsStorable
        {
            // Each read wraps the current stored data in a new settings object.
            get => Registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateInheritableTableSettings(Data.TableSettings);
            // Assigning null clears the stored settings.
            set => Data.TableSettings = value?.Data;
        }

        /// <summary>
        /// Настройки конфигурации таблицы для текущего пользователя
        /// </summary>
        public IUserTableSettings TableSettingsForCurrentUser => TableSettingsForCurrentUserMember.Value;

        private ICalculatedMember<IUserTableSettings> TableSettingsForCurrentUserMember =>
            _tableSettingsForCurrentUserMember ??
            (_tableSettingsForCurrentUserMember = MembersFactory.CreateCalculatedMemberWeakModelObject(this,
                DeriveTableSettingsForCurrentUser,
                SubscribeTableSettingsForCurrentUser,
                @"TableSettingsForCurrentUser"));

        /// <summary>
        /// Пользователи, для которых созданы настройки конфигурации таблицы
        /// </summary>
        public IModelCollection<IUser> UsersWithOwnTableSettings => MembersFactory.EnsureStoredCollectionMember(
            ref _userMember, Data.User, this, @"UsersWithOwnTableSettings").Collection;
        private WeakReference<IStoredCollectionMember<IUser>> _userMember;

        /// <summary>
        /// Настроки таблицы пользователя
        /// </summary>
        public IModelCollection<IUserTableSettings> UserTableSettingsData => MembersFactory.EnsureStoredCollectionMember(
            ref _userTableSettingsDataMember,
            Data.UserTableSettingsData, this, @"UserTableSettingsData").Collection;
        private WeakReference<IStoredCollectionMember<IUserTableSettings>> _userTableSettingsDataMember;

        /// <summary>
        /// Возвращает или создает настройки для заданной роли/пользователя. Если аргумент null, то устанавливает настройки по умолчанию.
        /// </summary>
        /// <param name="obj">Роль/Пользователь</param>
        /// <returns>Настройка пользователя</returns>
        public IUserTableSettings EnsureRoleUser(IUser obj)
        {
            // A null user selects the default settings, as the data layer treats a null role.
            return Registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUserTableSettings(Data.EnsureRoleUser(obj?.Data));
        }

        /// <summary>
        /// Возвращает настройки для заданной роли/пользователя. Если аргумент null, то возвращает настройки по умолчанию.
        /// </summary>
        /// <param name="obj">Роль/Пользователь</param>
        /// <returns>Настройка пользователя</returns>
        public IUserTableSettings GetRoleUser(IUser obj)
        {
            return Registry.OwnershipPackageRegistry.ModelObjectsFactory.CreateUserTableSettings(Data.GetRoleUser(obj?.Data));
        }

        /// <summary>
        /// Удаляет настройки для заданной роли/пользователя. Если аргумент null, то удаляет настройки по умолчанию
        /// </summary>
        /// <param name="obj">Роль/Пользователь</param>
        /// <returns>Был ли найден связанный объект</returns>
        public bool RemoveRoleUser(IUser obj)
        {
            // Returns false when no settings existed for that user.
            return Data.RemoveRoleUser(obj?.Data);
        }
        
        #endregion // IStructureItemWithTableSettings Members
        
        #region ITable Members
        
        /// <summary>
        /// Возвращает наборы свойств назначенных концептов, входящие в наборы свойств таблицы
        /// </summary>
        public IList<IConceptPropertySource> GetAllDefaultConceptPropertySources()
        {
            var list = new List<IConceptPropertySource>();

            // Only concept property sources that are also among the table's own core property
            // sources are kept, so the result is the intersection, in appointed-concept order; a
            // source shared by two concepts appears twice.
            foreach (var appointedConcept in AllAppointedConcepts)
            {
                foreach (var conceptPropertySource in appointedConcept.Concept.ConceptPropertySources)
                {
                    if (CoreContractPropertySources.Contains(conceptPropertySource))
                    {
                        list.Add(conceptPropertySource);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Процесс изменений настроек таблицы
        /// </summary>
        /// <param name="forceRecursive">Рекурсивно ли обрабатывать изменения</param>
        public void OnTableSettingsChanged(bool forceRecursive = false)
        {
        }

        #endregion // ITable Members

        #region IConceptAppointer Members

        IConceptAppointerData IConceptAppointer.Data => Data;
        
        /// <summary>
        /// Дочерние элементы
        /// </summary>
        public IModelCollection<IElementFactoryTableRow> ElementFactoryTableRows => MembersFactory.EnsureStoredCollectionMember(
            ref _elementFactoryTableRowsMember,
            Data.ElementFactoryTableRows, 
            this,
            @"ElementFactoryTableRows").Collection;
        
        #endregion // IConceptAppointer Members

        #region IContractPropertySourceFolder Members

        /// <summary>
        /// Создать строку
        /// </summary>
        public IElementFactoryTableRow CreateElementFactoryTableRow()
        {
            var row = Registry.ElementFactoriesPackageRegistry.CreateElementFactoryTableRow(this);

            // Each template viewpoint definition of the factory is copied into the new row: its
            // kind picks the 2D or 3D table, which is created on first use, so two definitions of
            // the same kind share one table.
            foreach (var templateTableDefinition in ElementFactory.TemplateViewpointTableDefinitions)
            {
                var type = templateTableDefinition.GetPropertyValue(@"@TypePresentationProp") as IEnumPropertyValue;
                // Anything other than the enum value "2D", including a missing or non-enum
                // property, is treated as 3D.
                var is2d = (type?.Value ?? string.Empty) == "2D";
                var templateTable = is2d ? row.Viewpoint2dFactoryTable : row.Viewpoint3dFactoryTable; 

                if (templateTable == null)
                {
                    templateTable = is2d ? row.CreateViewpoint2dFactoryTable() : row.CreateViewpoint3dFactoryTable();
                }
                
                foreach (var realizedContract in templateTableDefinition.RealizedContracts)
                {
                    // Only the listed presentation and method concepts, or any contract whose code
                    // contains "Presentation", are carried over to the template table.
                    if (_conceptCodesExclusionHashSet.Contains(realizedContract.Code) ||
                        realizedContract.Code.Contains(@"Presentation"))
                    {
                        // The cast yields null when the contract is not a concept; that null is
                        // passed on to AddConcept as is.
                        var concept = realizedContract as IConcept;
                        templateTable.AddConcept(concept);
                    }
                }
                
                // One template table row is created per definition, even when the definition has
                // no properties.
                var templateTableRow = templateTable.CreateViewpointFactoryTableRow();

                foreach (var property in templateTableDefinition.Properties)
                {
                    var propertyDefinition = property.Definition;
                    var contract = property.Contract;
                    var propertyValue = property.Value;

                    // The contract is realized at most once; several properties of one contract
                    // reuse the same realization.
                    if (!templateTableRow.Realizes(contract))
                    {
                        templateTableRow.RealizeContract(contract);
                    }

                    // A null property value is passed through as null rather than converted.
                    templateTableRow.AssignPropertyValue(propertyDefinition, contract, propertyValue?.ToProxy());
                }
            }

            return row;
        }

        /// <summary>
        /// Добавить роль CoreContractPropertySource
        /// </summary>
        public void AddCoreContractPropertySource(IContractPropertySource cps)
        {
            Data.EnsureRoleCoreContractPropertySource(cps.Data);
        }

        /// <summary>
        /// Удалить роль CoreContractPropertySource
        /// </summary>
        public void RemoveCoreContractPropertySource(IContractPropertySource cps)
        {
            Data.RemoveRoleCoreContractPropertySource(cps.Data);
        }

        /// <summary>
        /// Наборы свойств
        /// </summary>
        public IModelCollection<IContractPropertySource> CoreContractPropertySources => MembersFactory.EnsureStoredCollectionMember(
            ref _coreContractPropertySourceMember, Data.CoreContractPropertySource, this,
            @"CoreContractPropertySources").Collection;

        /// <summary>
        /// Фабрика архетипа
        /// </summary>
        public IElementFactory ElementFactory => (IElementFactory)Registry.ModelObjectsFactory.Create(Data.ElementFactory);

        #endregion // IContractPropertySourceFolder Members

        #region IAbleToHaveId Members

        /// <summary>
        /// Определяет Id элемента ModelObject
        /// </summary>
        public Guid Id
        {
            get => Data.Id;
            set => Data.Id = value;
        }

        #endregion

        #region IAbleToHaveChangeableNameAndPrefix Members

        /// <summary>
        /// Префикс таблицы
        /// </summary>
        public string Prefix
        {
            get => Data.Prefix;
            set
            {
                // Validation runs before the store, so a rejected prefix leaves Data.Prefix and
                // the absolute code unchanged.
                CheckPrefixValid(value);
                Data.Prefix = value;
                // The absolute code embeds the prefix, so it must be rebuilt after every prefix
                // change; rows are then told to refresh their own codes.
                UpdateAbsoluteCode();
            }
        }

        /// <summary>
        /// Проверить префикс на валидность
        /// </summary>
        public void CheckPrefixValid(string value)
        {
            // Null and empty are rejected first, so the later Contains and Equals calls never see
            // a null value.
            if (string.IsNullOrEmpty(value))
            {
                throw new CodificationException(StringResources.ValueCannotBeEmptyException);
            }

            // The delimiter is banned because the absolute code is built as factory code + ":" +
            // prefix; a colon inside the prefix would make that code ambiguous to split.
            if (value.Contains(PrefixDelimiter))
            {
                throw new CodificationException(
                    string.Format(StringResources.ElementFactoryTableIsNotAllowedDelimiterInPrefix, PrefixDelimiter));
            }

            // The duplicate check runs against every other table of the same element factory, so
            // re-assigning the current prefix is allowed; prefix values are compared with
            // ordinal, case-sensitive Equals.
            if (ElementFactory.ElementFactoryTables.Any(a => !Equals(a, this) && value.Equals(a.Prefix)))
            {
                var first = ElementFactory.ElementFactoryTables.First(a => !Equals(a, this) && value.Equals(a.Prefix));
                throw new CodificationException(
                    string.Format(StringResources.ElementFactoryTableIsNotAllowedDuplicatePrefix, value,
                        first.Name));
            }
        }

        /// <summary>
        /// Определяет имя заготовки таблицы
        /// </summary>
        public string Name
        {
            get => Data.Name;
            set => Data.Name = value;
        }

        #endregion // IAbleToHaveChangeableNameAndPrefix Members

        #region IConceptAppointer Members

        /// <summary>
        /// Добавить концепт для сущности
        /// </summary>
        /// <param name="concept">Концепт</param>
        /// <returns>Назначенный концепт</returns>
        public IAppointedConcept AddConcept(IConcept concept)
        {
            // Default options make the concept auto-added to elements and inheritable.
            return AddConcept(concept, AppointedConceptOptions.AutoAddToElements | AppointedConceptOptions.Inheritable);
        }

        /// <summary>
        /// Добавить концепт для сущности с параметрами
        /// </summary>
        /// <param name="concept">Концепт</param>
        /// <param name="options">Параметры</param>
        /// <returns>Назначенный концепт</returns>
        public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
        {
            return _conceptAppointerBehavior.AddConcept(concept, options);
        }

        /// <summary>
        /// Удаление концепта
        /// </summary>
        /// <param name="concept">Концепт</param>
        /// <returns>Был ли найден концепт объекта</returns>
        public bool RemoveConcept(IConcept concept)
        {
            return _conceptAppointerBehavior.RemoveConcept(concept);
        }

        /// <summary>
        /// Удаление назначенного концепта и реализаций, назначенных этим концептом
        /// </summary>
        /// <param name="concept">Концепт</param>
        /// <returns>Был ли найден концепт объекта</returns>
        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);
        }
        
        /// <summary>
        /// Ищет указанный элемент в списке переопределенных концептов и возвращает позицию найденного элемента. 
        /// </summary>
        /// <param name="appointedConcept">Назначенный концепт, который надо найти</param>
        /// <returns> Индекс, равный -1, если элемент не найден</returns>
        public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
        {
            return _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept);
        }

        /// <summary>
        /// Передвинуть элемент списка переопределенных концептов на заданную позицию. 
        /// </summary>
        /// <param name="oldIndex">Исходный индекс элемента</param>
        /// <param name="index">Новый индекс элемента</param>
        public void CustomizedAppointedConceptMove(int oldIndex, int index)
        {
            _conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index);
        }

        /// <summary>
        /// Возвращает все назначенные концепты, которые добавлены автоматически
        /// </summary>
        /// <returns>Автоматически назначенные концепты</returns>
        public IEnumerable<IConcept> GetAutoAppointedConcepts()
        {
            return _conceptAppointerBehavior.GetAutoAppointedConcepts();
        }

        /// <summary>
        /// Возвращает или создает назначенный концепт для сущности
        /// </summary>
        /// <param name="obj">Концепт</param>
        /// <returns>Реализованный концепт</returns>
        public IAppointedConcept EnsureRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.EnsureRoleConcept(obj);
        }

        /// <summary>
        /// Возвращает назначенный концепт для сущности
        /// </summary>
        /// <param name="obj">Концепт</param>
        /// <returns>Назначенный концепт</returns>
        public IAppointedConcept GetRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.GetRoleConcept(obj);
        }

        /// <summary>
        /// Удаляет назначенный концепт для сущности
        /// </summary>
        /// <param name="obj">Концепт</param>
        /// <returns>Был ли найден связанный объект</returns>
        public bool RemoveRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.RemoveRoleConcept(obj);
        }

        /// <summary>
        /// Возвращает или создает указанный концепт как уже была добавлен ранее 
        /// </summary>
        /// <param name="obj">Указанный концепт</param>
        /// <returns>Указанный концепт как уже была добавлен ранее </returns>
        public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj);
        }

        /// <summary>
        /// Возвращает указанный концепт как уже была добавлен ранее 
        /// </summary>
        /// <param name="obj">Указанный концепт</param>
        /// <returns>Указанный концепт как уже была добавлен ранее</returns>
        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj);
        }

        /// <summary>
        /// Удаляет указанный концепт как уже была добавлен ранее 
        /// </summary>
        /// <param name="obj">Указанный концепт</param>
        /// <returns>Был ли найден связанный объект</returns>
        public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj);
        }

        /// <summary>
        /// Назначить перекрываемый концепт
        /// </summary>
        ///<param name="appointedConcept">Перекрываемый концепт</param>
        /// <param name="useSort">Использовать ли сортировку</param>
        public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
        {
            _conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort);
        }

        /// <summary>
        /// Убрать перекрытие концепта
        /// </summary>
        /// <param name="appointedConcept">Перекрытый концепт</param>
        /// <param name="remove">Передается из ModelConcept AppointConcept - является ли перекрытый концепт самим собой. Иначе всегда false</param>
        public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false)
        {
            _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, remove);
        }

        /// <summary>
        /// Cдвинуть концепт пользователя на позицию перед/после концепта
        /// </summary>
        /// <param name="appointedConcept">Назначенный концепт, который переставим</param>
        public void MoveAppointedConcept(IAppointedConcept appointedConcept)
        {
            _conceptAppointerBehavior.MoveAppointedConcept(appointedConcept);
        }
        
        /// <summary>
        /// Возвращает все предопределенные концепты
        /// </summary>
        /// <returns>Предопределенные концепты</returns>
        public IList<IConcept> GetPredefinedConcepts()
        {
            return _conceptAppointerBehavior.GetPredefinedConcepts();
        }

        /// <summary>
        /// Ищет указанный элемент в коллекции AppointedConceptData и возвращает позицию найденного элемента. 
        /// </summary>
        /// <param name="appointedConcept">Элемент коллекции AppointedConceptData</param>
        /// <returns> Индекс позиции элемента</returns>
        public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept)
        {
            return _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept);
        }

        /// <summary>
        /// Передвинуть элемент списка назначенных концептов на заданную позицию. 
        /// </summary>
        /// <param name="oldPosition">Исходный индекс элемента</param>
        /// <param name="newPosition">Новый индекс элемента</param>
        public void AppointedConceptDataMove(int oldPosition, int newPosition)
        {
            _conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition);
        }

        /// <summary>
        /// Возвращает активный назначенный концепт по указанному концепту
        /// </summary>
        /// <param name="concept">Заданный концепт</param>
        /// <returns>Назначенный концепт</returns>
        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return _conceptAppointerBehavior.GetAppointedConcept(concept);
        }

        #endregion // IConceptAppointer Members

        #region IModelObject Members

        private IObjectIdGenerator ObjectIdGenerator => Registry.CommonModelRegistry.ObjectIdGenerator;

        /// <summary>
        /// Handler onAppointedConceptChangedRecursive
        /// </summary>
        public void OnAppointedConceptChangedRecursive()
        {
        }

        /// <summary>
        /// Handler onAppointedConceptChanged
        /// </summary>
        public void OnAppointedConceptChanged()
        {
        }

        /// <summary>
        /// Handler onAppointedConceptChangedRecursiveIfInheritable
        /// </summary>
        public void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept)
        {
        }

        #endregion // IModelObject Members
        
        #region IDeleteable Members

        /// <summary>
        /// Удалить объект
        /// </summary>
        public void Delete()
        {
            // Deletion is done on the data layer; model-level cleanup is not performed here.
            Data.PrivateDelete();
        }

        #endregion // IDeleteable Members
        
        #region IObjectWithCalculatableRight Members

        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        /// <summary>
        /// Вычислить доступ к объекту по группе фабрики архетипа
        /// </summary>
        /// <returns>Право доступа группы либо null, если группы нет</returns>
        public Right? CalculateRight()
        {
            // The group is read before the subscription is set up so the provider can watch it;
            // with no factory or no group no subscription is made yet.
            var group = ElementFactory?.Group?.Data;

            // The right-change subscription is made once, on the first call that finds a group;
            // later calls keep watching the group captured then, even if the factory's group changes.
            if (_rightChangedEventProvider == null && group != null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(group);
            }

            // Null means the table has no group of its own to take a right from.
            if (group == null)
            {
                return null;
            }

            return group.Right;
        }

        #endregion // IObjectWithCalculatableRight Members
        
        #region IAbleToHaveChangeableNameAndAbsCode Members

        /// <summary>
        /// Обработчик оповещения об изменении значения свойства модели
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case @"Prefix":
                    OnPropertyChanged(@"Prefix");
                    break;
                case @"Name":
                    OnPropertyChanged(@"Name");
                    break;
                case @"AbsoluteCode":
                    OnPropertyChanged(@"AbsoluteCode");
                    break;
            }
        }

        /// <summary>
        /// Определяет полный код объекта
        /// </summary>
        public string AbsoluteCode
        {
            get => Data.AbsoluteCode;
            set
            {
                // Writing only on a real change avoids raising a change notification when the
                // rebuilt code equals the old one.
                if (AbsoluteCode != value)
                {
                    Data.AbsoluteCode = value;
                }
            }
        }

        /// <summary>
        /// Обновить полный код таблицы по коду фабрики архетипа
        /// </summary>
        public void UpdateAbsoluteCode()
        {
            // Example: factory code "EF1" and prefix "T2" give "EF1:T2". The code is always
            // derived from the factory, never set independently here.
            AbsoluteCode = ElementFactory.AbsoluteCode + $"{PrefixDelimiter}{Prefix}";
          
            //Уведомляем строки таблицы
            foreach (var elementFactoryTableRow in ElementFactoryTableRows)
            {
                elementFactoryTableRow.OnElementFactoryTableCodeChanged();
            }
        }

        /// <summary>
        /// Обработка изменения кода фабрики архетипа
        /// </summary>
        public void OnElementFactoryCodeChanged()
        {
            UpdateAbsoluteCode();
        }

        #endregion // IAbleToHaveChangeableNameAndAbsCode Members

        #region ISearchable Members
        
        /// <summary>
        /// Контракты наборов свойств таблицы
        /// </summary>
        public IModelCollection<IContract> CoreContracts => MembersFactory.EnsureCalculatedCollectionMember(
            ref _coreContracts,
            this,
            DeriveCoreContracts,
            SubscribeCoreContracts, 
            @"CoreContracts").Collection;

        private IEnumerable<IContract> DeriveCoreContracts()
        {
            List<IContract> contracts = new List<IContract>();
            
            // Several property sources may share one contract; Distinct keeps each contract once.
            // The cast throws if a source is not an IFormulaTargetQualifier.
            contracts.AddRange(CoreContractPropertySources
                .Select(s =>((IFormulaTargetQualifier)s).Contract)
                .Distinct());

            return contracts;
        }

        private IList<IPublisher> SubscribeCoreContracts()
        {
            // The collection recalculates when the core contract property sources change.
            var list = new List<IPublisher>(2) {CoreContractPropertySources, new MemberProxy(this, @"CoreContractPropertySources")};

            return list;
        }

        #endregion // ISearchable Members

        #region IScope Members

        /// <summary>
        /// Упорядочена ли область
        /// </summary>
        public bool IsOrdered => false;

        /// <summary>
        /// Имеет ли область дополнительные данные
        /// </summary>
        public bool HasExtraData => false;

        /// <summary>
        /// Поиск каждого объекта в области происходит быстро
        /// </summary>
        public bool FastContains => true;

        IOwnerScopeData IOwnerScope.Data => Data;
        
        /// <summary>
        /// Получить количество объектов в области
        /// </summary>
        public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner
        {
            var identifier = Identifier;
            
            // The count is cached per scope identifier and owner type for the lifetime of the
            // passed cache information, so repeated calls within one search query only once.
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(identifier, out var result))
            {
                return result;
            }

            var queries = Registry.QueriesSystem.RequestElementFactoryTableAsScopeQueriesWhereElementFactoryTableIsIn<TPropertyOwner>(new List<IElementFactoryTable>() { this });
            // Counts from all queries are summed, so an owner returned by two queries is counted
            // twice.
            result = queries.Sum(query => query.Count());
            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(identifier, result);

            return result;
        }
        
        /// <summary>
        /// Пересечение области 
        /// </summary>
        public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
        {
            return PropertyValueOwnersScopeBehavior.Intersect(inputScope);
        }

        /// <summary>
        /// Исключение области
        /// </summary>
        public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
        {
            return PropertyValueOwnersScopeBehavior.Except(inputScope);
        }

        /// <summary>
        /// Объединение области
        /// </summary>
        public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
        {
            return PropertyValueOwnersScopeBehavior.Union(inputScope);
        }

        /// <summary>
        /// Сопряженная область
        /// </summary>
        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
        {
            return PropertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
        }

        /// <summary>
        /// Получить контракты области
        /// </summary>
        public IList<IContract> GetScopeContracts()
        {
            return Registry.QueriesSystem.RequestElementFactoryTableScopeContracts(this);
        }

        /// <summary>
        /// Обойти все строки фабрики видового экрана
        /// </summary>
        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            // Interface owner types ask for everything, so both the row items and the table
            // property row items are produced.
            var ownerType = new PropertyOwnerType(typeof(T));
            // The set drops duplicate scope items from the row list before it is yielded.
            var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
            
            if (ownerType.IsInterface || ownerType.IsElementFactoryTableRow)
            {
                var propertyOwnerScopeItems = ElementFactoryTableRows.Select(
                    t => (IPropertyOwnerScopeItem) new PropertyOwnerScopeItem(t, ObjectIdGenerator)).Where(
                    t => outScopeItems.Add(t)).ToList();

                // Empty batches are never yielded; callers receive only non-empty lists.
                if (propertyOwnerScopeItems.Count > 0)
                {
                    yield return propertyOwnerScopeItems;
                }
            }

            if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
            {
                var propertyOwners = ElementFactoryTableRows;

                // Table property rows reached through appointed concepts are yielded before those
                // assigned directly to the rows.
                foreach (var propertyOwnerScopeItems in PropertyValueOwnersScopeBehavior
                    .GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(propertyOwners))
                {
                    if (propertyOwnerScopeItems.Count > 0)
                    {
                        yield return propertyOwnerScopeItems;
                    }
                }

                foreach (var propertyOwnerScopeItems in PropertyValueOwnersScopeBehavior
                    .GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(propertyOwners))
                {
                    if (propertyOwnerScopeItems.Count > 0)
                    {
                        yield return propertyOwnerScopeItems;
                    }
                }
            }
        }

        /// <summary>
        /// Обойти все существующие в области объекты заданного типа
        /// </summary>
        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return PropertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
        }
        
        /// <summary>
        /// Обойти все существующие в области объекты заданного типа
        /// </summary>
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
        }
        
        /// <summary>
        /// Получить элементы области для объектов заданного типа
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return PropertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
        }

        /// <summary>
        /// Получить элементы области для объектов заданного типа
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
        {
            return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
        }

        /// <summary>
        /// Получить объекты области по ее элементам
        /// </summary>
        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return PropertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
        }

        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            // Identifiers are cached by this table's identifier; the cache is shared by the
            // caller, so stale results persist until the caller clears it.
            return cache.GetOrCreate(Identifier, () =>
            {
                List<CoreObjectIdentifier> ownerIdentifiers = new List<CoreObjectIdentifier>();
                
                IPropertiesModelQueriesSystem queriesSystem = Registry.QueriesSystem;

                foreach (var query in queriesSystem.RequestElementFactoryTableAsScopeQueriesWhereElementFactoryTableIsIn<T>(new List<IElementFactoryTable> {this}))
                {
                    // Each query is deduplicated on its own; the same identifier can still appear
                    // once per query in the combined list.
                    ownerIdentifiers.AddRange(query.Distinct().Execute());
                }
            
                return ownerIdentifiers;
            });
        }


        /// <summary>
        /// Отфильтровать элементы, объекты которых содержатся в области
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));
        }

        private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
        {
            switch (propValueOwner)
            {
                // A row belongs to the scope only if it is one of this table's rows.
                case IElementFactoryTableRow elementFactoryTableRow:
                    return ElementFactoryTableRows.Contains(elementFactoryTableRow);
                case ITablePropertyRow tablePropertyRow:
                    // A table property row belongs to the scope when its owner does; the recursion
                    // follows owners until it reaches a row or another type.
                    return ContainsPropertyValueOwner(tablePropertyRow.Owner);
                // Any other owner type is never in this scope.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Признак того, содержит ли область объект
        /// </summary>
        /// <param name="propertyOwner">Объект</param>
        /// <param name="scopeTemporaryCacheInformation">Информация области о своем наполнении</param>
        /// <returns>Признак</returns>
        public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return PropertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
        }

        /// <summary>
        /// Признак того, содержит ли область объект
        /// </summary>
        public bool Contains(IPropertyOwner propertyOwner)
        {
            return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
        }
        
        /// <summary>
        /// Обходит область
        /// </summary>
        /// <param name="level">Уровень обхода</param>
        public void Traverse(int level)
        {
            PropertyValueOwnersScopeBehavior.Traverse(level);
        }

        #endregion // IScope Members
        
        #region IPropertyValuesOwnerScopeBehavior Members

        /// <summary>
        /// Поведение области владельцев значений свойств
        /// </summary>
        protected readonly IPropertyValueOwnersScopeBehavior PropertyValueOwnersScopeBehavior;
        private readonly IStructureItemWithCustomizableTableBehavior _structureItemWithCustomizableTableBehavior;

        #endregion // IPropertyValuesOwnerScopeBehavior Members

        #region Derived Properties Members

        private IPublisher SubscribeTableSettingsAreOverriddenForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.SubscribeTableSettingsAreOverriddenForCurrentUser();
        }

        private bool DeriveTableSettingsAreOverriddenForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveTableSettingsAreOverriddenForCurrentUser();
        }

        private IPublisher SubscribeTableSettingsForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.SubscribeTableSettingsForCurrentUser();
        }

        private IUserTableSettings DeriveTableSettingsForCurrentUser()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveTableSettingsForCurrentUser();
        }

        /// <summary>
        /// The override flag is stored by the behavior; returning true signals the write was
        /// accepted.
        /// </summary>
        private bool ReverseDeriveTableSettingsAreOverriddenForCurrentUser(bool value)
        {
            _structureItemWithCustomizableTableBehavior.ReverseDeriveTableSettingsAreOverriddenForCurrentUser(value);
            return true;
        }

        private ICalculatedMember<ICustomTableSettings> _customTableSettingsMember;

        private ICustomTableSettings DeriveCustomTableSettings()
        {
            return _structureItemWithCustomizableTableBehavior.DeriveCustomTableSettings();
        }

        private ICalculatedMember<IHierarchicalTableSettings> _tableSettingsMember;
        
        private IHierarchicalTableSettings DeriveTableSettings()
        { 
            return _structureItemWithCustomizableTableBehavior.DeriveHierarchicalTableSettings();
        }

        private ICalculatedMember<IUserTableSettings> _tableSettingsForCurrentUserMember;

        #endregion // Derived Properties Members

        #region IPropertyValueOwnersProviderBehavior Members

        private WeakReference<ICalculatedCollectionMember<IPropertyOwner>> _realizersMember;

        /// <summary>
        /// Реализаторы
        /// </summary>
        public IModelCollection<IPropertyOwner> Realizers => Registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(
            ref _realizersMember,
            this,
            DeriveRealizers,
            SubscribeRealizers,
            @"Realizers").Collection;

        private IEnumerable<IPropertyOwner> DeriveRealizers()
        {
            // Realizers of the table are exactly its rows, and their collection is also the change
            // publisher.
            return ElementFactoryTableRows;
        }

        private IPublisher SubscribeRealizers()
        {
            return ElementFactoryTableRows;
        }

        /// <summary>
        /// Runtime класс реализаторов
        /// </summary>
        public IRunTimeClass RealizersRunTimeClass => ElementFactoryTableRowData.RunTimeClass();

        /// <summary>
        /// Полный список назначенных концептов
        /// </summary>
        public IModelCollection<IAppointedConcept> AllAppointedConcepts => _conceptAppointerBehavior.AllAppointedConcepts;

        /// <summary>
        /// Список назначенных концептов
        /// </summary>
        public IModelCollection<IAppointedConcept> AppointedConcepts => _conceptAppointerBehavior.AppointedConcepts;

        /// <summary>
        /// Концепты
        /// </summary>
        public IModelCollection<IConcept> Concepts => _conceptAppointerBehavior.Concepts;

        /// <summary>
        /// Пользовательский список назначенных концептов
        /// </summary>
        public IModelCollection<IAppointedConcept> CustomizedAppointedConcept => _conceptAppointerBehavior.CustomizedAppointedConcept;

        /// <summary>
        /// Эффективный список назначенных концептов
        /// </summary>
        public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts => _conceptAppointerBehavior.EffectiveAppointedConcepts;

        /// <summary>
        /// Список перекрытых назначенных концептов
        /// </summary>
        public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData => _conceptAppointerBehavior.OverlappedAppointedConceptData;

        /// <summary>
        /// Дочерние Назначители
        /// </summary>
        public IModelCollection<IConceptAppointer> SubAppointers => GetEmptyCollection<IConceptAppointer>();
        
        /// <summary>
        /// Родительские Назначители
        /// </summary>
        public IConceptAppointer SuperAppointer => null;

        /// <summary>
        /// Обратный ли порядок назначенных концептов
        /// </summary>
        public bool IsReverseOrder
        {
            get => _conceptAppointerBehavior.IsReverseOrder;
            set => _conceptAppointerBehavior.IsReverseOrder = value;
        }

        #endregion
    }
}
