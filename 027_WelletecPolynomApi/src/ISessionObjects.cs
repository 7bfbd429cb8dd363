using System;
using System.Collections.Generic;
using System.ComponentModel;

using Welletec.Polynom.Common;
using Welletec.Polynom.Api.Metadata;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Объекты сессии
	/// </summary>
	public interface ISessionObjects
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Каталог определений свойств
		/// </summary>
		IPropDefCatalog PropDefCatalog { get; }
		
		/// <summary>
		/// Каталог определений связей
		/// </summary>
		ILinkDefCatalog LinkDefCatalog { get; }

		/// <summary>
		/// Каталог формул
		/// </summary>
		IFormulaCatalog FormulaCatalog { get; }

		/// <summary>
		/// Журнал событий
		/// </summary>
		IEventLogRoot EventLogRoot { get; }

		/// <summary>
		/// Мета-информация модели с полным кэшем
		/// </summary>
		IFullMetaInformation FullMetaInformation { get; }

		/// <summary>
		/// Диспетчер заявок
		/// </summary>
		ITicketsManager TicketsManager { get; }

		/// <summary>
		/// Корневые концепции
		/// </summary>
		IApiReadOnlyCollection<IConcept> RootConcepts { get; }

		/// <summary>
		/// Все концепции
		/// </summary>
		IApiReadOnlyCollection<IConcept> AllConcepts { get; }
		
		/// <summary>
		/// Все измеряемые объекты
		/// </summary>
		IApiReadOnlyCollection<IMeasureEntity> AllMeasureEntities { get; }

		/// <summary>
		/// Все справочники
		/// </summary>
		IApiReadOnlyCollection<IReference> AllReferences { get; }

		/// <summary>
		/// Все определения свойств
		/// </summary>
		IApiReadOnlyCollection<IPropertyDefinition> AllPropertyDefinitions { get; }
		
		/// <summary>
		/// Все определения связей
		/// </summary>
		IApiReadOnlyCollection<ILinkDefinition> AllLinkDefinitions { get; }

		/// <summary>
		/// Все доступные для индексации элементы модели в виде источников свойств
		/// </summary>
		IApiReadOnlyCollection<IContractPropertySource> AllIndexableContractPropertySources { get; }

		/// <summary>
		/// Все доступные для выбора элементы модели в виде источников свойств
		/// </summary>
		IApiReadOnlyCollection<IContractPropertySource> AllPublicContractPropertySources { get; }
		
		/// <summary>
		/// Все перечни ограниченных свойств
		/// </summary>
		IApiReadOnlyCollection<IRestrictedList> AllRestrictedLists { get; }

		/// <summary>
		/// Все группы определений свойств
		/// </summary>
		IApiReadOnlyCollection<IPropDefGroup> AllPropDefGroups { get; }

		/// <summary>
		/// Система уведомлений
		/// </summary>
		INotificationSystem NotificationSystem { get; }

		/// <summary>
		/// Проверка модели на модификацию данных
		/// </summary>
		/// <returns>true - данные модифицировались; false - данные не модифицировались</returns>
		bool CheckModified();

		/// <summary>
		/// Получить стандартную концепцию
		/// </summary>
		/// <param name="conceptKind">Вид стандартной концепции</param>
		/// <returns>Концепция заданного вида</returns>
		IConcept GetKnownConcept(KnownConceptKind conceptKind);

		/// <summary>
		/// Получить стандартное определение свойства
		/// </summary>
		/// <param name="definitionKind">Вид стандартного определения</param>
		/// <returns>Определение свойства заданного вида</returns>
		IPropertyDefinition GetKnownPropertyDefinition(KnownPropertyDefinitionKind definitionKind);

		/// <summary>
		/// Получить стандартное определение связи
		/// </summary>
		/// <param name="linkKind">Вид стандартного определения</param>
		/// <returns>Определение связи заданного вида</returns>
		ILinkDefinition GetKnownLinkDefinition(KnownLinkDefinitionKind linkKind);

		/// <summary>
		/// Получить стандартную роль
		/// </summary>
		/// <param name="roleKind">Вид стандартной роли</param>
		/// <returns>Роль заданного вида</returns>
		IRole GetKnownRole(KnownRoleKind roleKind);

		/// <summary>
		/// Получить стандартное разрешение
		/// </summary>
		/// <param name="permissionKind">Вид стандартного разрешения</param>
		/// <returns>Разрешение заданного вида</returns>
		IPermission GetKnownPermission(KnownPermissionKind permissionKind);

		/// <summary>
		/// Определение объекта по месту поиска
		/// </summary>
		/// <param name="location">Место поиска объекта</param>
		/// <param name="options">Параметры поиска объекта по заданному месту</param>
		/// <returns>Объект по значению места поиска</returns>
		ILocateableApiObject Locate(string location, LocateOptions options = LocateOptions.None);

		/// <summary>
		/// Метод для сравнения значений двух мест поиска (локаций)
		/// </summary>
		/// <param name="locationA">Первая локация</param>
		/// <param name="locationB">Вторая локация</param>
		/// <returns>0, если локации равны, 1, если первая больше второй, -1 если первая меньше второй</returns>
		int CompareLocations(string locationA, string locationB);

		/// <summary>
		/// Определение объектов по их описаниям
		/// </summary>
		/// <param name="locations">Перечень описаний объектов</param>
		/// <param name="options">Параметры определения объектов по описаниям</param>
		/// <returns>Объекты, соответствующие переданным описаниям</returns>
		IReadOnlyList<ILocateableApiObject> LocateObjects(IEnumerable<string> locations, LocateOptions options = LocateOptions.None);

		/// <summary>
		/// Проверить правильность значения места поиска
		/// </summary>
		/// <param name="location">Значение места поиска (описание объекта, например, объекта измеряемых данных)</param>
		/// <returns>TRUE - заданное значение места поиска верно; FALSE - заданное значение места поиска некорректно</returns>
		bool IsValidLocation(string location);

		/// <summary>
		/// Ремонт значения места поиска
		/// </summary>
		/// <param name="location">Проверяемое значение места поиска</param>
		/// <returns>Отремонтированное значение места поиска</returns>
		string RepairLocation(string location);

		/// <summary>
		/// Получить объект
		/// </summary>
		/// <typeparam name="T">Тип объекта</typeparam>
		/// <param name="objectId">Идентификатор объекта</param>
		/// <returns>Объект</returns>
		T Get<T>(Guid objectId)
			where T : class, IAbleToHaveId;

		/// <summary>
		/// Получить объект
		/// </summary>
		/// <typeparam name="T">Тип объекта</typeparam>
		/// <param name="objectIdenitifier">Идентификатор объекта</param>
		/// <returns>Объект</returns>
		T Get<T>(ApiObjectIdentifier objectIdenitifier)
			where T : class, IApiObject;

		/// <summary>
		/// Получить объект
		/// </summary>
		/// <param name="objectIdentifier">Идентификатор объекта</param>
		/// <returns>Объект</returns>
		IApiObject Get(ApiObjectIdentifier objectIdentifier);

		/// <summary>
		/// Получить объекты
		/// </summary>
		/// <param name="objectIdentifiers">Идентификаторы объектов</param>
		/// <returns>Объекты</returns>
		IReadOnlyList<IApiObject> GetObjects(IEnumerable<ApiObjectIdentifier> objectIdentifiers);

		/// <summary>
		/// Получить объекты
		/// </summary>
		/// <typeparam name="T">Тип объектов</typeparam>
		/// <param name="objectIds">Идентификаторы объектов</param>
		/// <returns>Объекты</returns>
		IReadOnlyList<T> GetObjects<T>(IEnumerable<Guid> objectIds)
			where T : class, IAbleToHaveId;

		/// <summary>
		/// Получить объекты
		/// </summary>
		/// <typeparam name="T">Тип объектов</typeparam>
		/// <param name="absoluteCodes">Абсолютные коды объектов</param>
		/// <returns>Объекты</returns>
		IReadOnlyList<T> GetObjects<T>(IEnumerable<string> absoluteCodes)
			where T : class, IAbsoluteCodeableApiObject;

		/// <summary>
		/// Получить объект по абсолютному коду
		/// </summary>
		/// <typeparam name="T">Тип объектов</typeparam>
		/// <param name="absoluteCode">Абсолютный код объекта</param>
		/// <returns>Объект</returns>
		T Get<T>(string absoluteCode)
			where T : class, IAbsoluteCodeableApiObject;

		/// <summary>
		/// Получить объект по коду
		/// </summary>
		/// <typeparam name="T">Тип объекта</typeparam>
		/// <param name="code">Код объекта</param>
		/// <returns>Объект</returns>
		T GetByCode<T>(string code)
			where T : class, ICodeableApiObject;
		
		/// <summary>
		/// Получить объект по уникальному идентификатору
		/// </summary>
		/// <param name="uniqueId">Уникальный идентификатор объекта</param>
		/// <returns>Объект по уникальному идентификатору</returns>
		IElement GetByUniqueId(string uniqueId);

		/// <summary>
		/// Выполнить поиск по заданному тексту
		/// </summary>
		/// <param name="searchText">Текст поиска</param>
		/// <returns>Область действия с результатами поиска</returns>
		IPropertyOwnerScope Search(string searchText);

		/// <summary>
		/// Обновить состояние объектов доменного уровня
		/// </summary>
		void Refresh();

		/// <summary>
		/// Создать справочник
		/// </summary>
		/// <param name="name">Имя справочника</param>
		/// <param name="iconCode">Код иконки</param>
		/// <param name="id">Идентификатор справочника</param>
		/// <param name="storageType">Тип хранения справочника</param>
		/// <param name="documentCatalogId">Идентификатор справочника документов справочника</param>
		/// <param name="viewpointCatalogId">Идентификатор справочника справочников предпросмотра справочника</param>
		/// <returns>Вновь созданный справочник</returns>
		IReference CreateReference(
			string name,
			int? iconCode = null,
			Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Persistent,
			Guid? documentCatalogId = null,
			Guid? viewpointCatalogId = null
		);

		/// <summary>
		/// Создать комплексное условие поиска
		/// </summary>
		/// <param name="intersectionType">Вид пересечения отдельных условий поиска</param>
		/// <param name="conditions">Отдельные условия поиска</param>
		/// <param name="id">Идентификатор условия поиска</param>
		/// <param name="storageType">Тип хранения условия поиска</param>
		/// <returns>Вновь созданное комплексное условие поиска</returns>
		IComplexCondition CreateComplexCondition(
			IntersectionType intersectionType,
			IEnumerable<ICondition> conditions = null,
			Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Transient
		);

		/// <summary>
		/// Создать концепцию
		/// </summary>
		/// <param name="name">Имя концепции</param>
		/// <param name="code">Код концепции</param>
		/// <param name="superConcept">Надконцепция</param>
		/// <param name="description">Назначение концепции</param>
		/// <param name="id">Идентификатор концепции</param>
		/// <param name="storageType">Тип хранения концепции</param>
		/// <returns>Вновь созданная концепция</returns>
		IConcept CreateConcept(
			string name,
			string code = null,
			IConcept superConcept = null,
			string description = null,
			Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Persistent
		);

		/// <summary>
		/// Создать дерево вариантов классификации
		/// </summary>
		/// <param name="options">Параметры поведения дерева вариантов классификации</param>
		/// <returns>Дерево вариантов классификации</returns>
		IClassificationTree CreateClassificationTree(ClassificationTreeOptions options = ClassificationTreeOptions.Default);

		/// <summary>
		/// Создать дерево формул
		/// </summary>
		/// <param name="options">Параметры поведения дерева формул</param>
		/// <returns>Дерево формул</returns>
		IFormulaTree CreateFormulaTree(FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas);

		/// <summary>
		/// Создать дерево классификации концепций
		/// </summary>
		/// <param name="options">Параметры поведения дерева классификации концепций</param>
		/// <returns>Дерево классификации концепций</returns>
		IConceptClassificationTree CreateConceptClassificationTree(ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowNameAndDescription);

		/// <summary>
		/// Создать дерево классификации источников свойств конкретных концепций
		/// </summary>
		/// <param name="scopes">Области действия</param>
		/// <param name="options">Параметры поведения дерева классификации источников свойств конкретных концепций</param>
		/// <param name="exceptConcepts">Исключаемые из рассмотрения концепции</param>
		/// <param name="allowedPropertyTypes">Разрешенные типы свойств</param>
		/// <returns>Дерево классификации источников свойств конкретных концепций</returns>
		IConceptPropertySourceTree CreateConceptPropertySourceTree(
			IEnumerable<IPropertyOwnerScope> scopes = null,
			ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.None,
			IEnumerable<IConcept> exceptConcepts = null,
			IEnumerable<PropertyType> allowedPropertyTypes = null
		);

		/// <summary>
		/// Создать дерево классификации конечных точек вариантов связей, допустимых к созданию для указанных других конечных точек вариантов связей
		/// </summary>
		/// <param name="scopes">Области действия</param>
		/// <param name="options">Параметры поведения дерева классификации конечных точек вариантов связей, допустимых к созданию для указанных других конечных точек вариантов связей</param>
		/// <param name="showMultiplicities">Мощности отображаемых конечных точек вариантов связей</param>
		/// <returns>Дерево классификации конечных точек вариантов связей, допустимых к созданию для указанных других конечных точек вариантов связей</returns>
		ILinkableEndsTree CreateLinkableEndsTree(
			IEnumerable<IPropertyOwnerScope> scopes,
			LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.None,
			ISet<LinkEndMultiplicity> showMultiplicities = null
		);

		/// <summary>
		/// Создать дерево классификации вариантов связей
		/// </summary>
		/// <param name="scopes">Области действия</param>
		/// <param name="linkDefinitionEnds">Конечные точки вариантов связей</param>
		/// <param name="options">Параметры поведения дерева классификации вариантов связей</param>
		/// <returns>Дерево классификации вариантов связей</returns>
		IElementLinksTree CreateLinksTree(
			IEnumerable<IPropertyOwnerScope> scopes,
			IEnumerable<ILinkDefinitionEnd> linkDefinitionEnds = null,
			ElementLinksTreeOptions options = ElementLinksTreeOptions.None
		);

		/// <summary>
		/// Создать область действия с именем
		/// </summary>
		/// <param name="name">Имя области действия</param>
		/// <param name="owners">Владельцы значений свойств, входящих в область действия</param>
		/// <returns>Область действия с именем</returns>
		INamedPropertyOwnerScope CreateNamedPropertyOwnerScope(IEnumerable<IPropertyOwner> owners, string name = null);

		/// <summary>
		/// Создать область действия с именем
		/// </summary>
		/// <param name="scope">Обычная область действия</param>
		/// <param name="name">Имя области действия</param>
		/// <returns>Область действия с именем</returns>
		INamedPropertyOwnerScope CreateNamedPropertyOwnerScope(IPropertyOwnerScope scope, string name = null);

		/// <summary>
		/// Создать дерево классификации определений связей
		/// </summary>
		/// <param name="options">Параметры поведения дерева классификации определений связей</param>
		/// <param name="showMultiplicities">Мощности показываемых конечных точек определений связей</param>
		/// <returns>Дерево классификации определений связей</returns>
		ILinkDefClassificationTree CreateLinkDefClassificationTree(
			LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.None,
			ISet<LinkEndMultiplicity> showMultiplicities = null
		);

		/// <summary>
		/// Создать дерево классификации единиц измерения
		/// </summary>
		/// <returns>Дерево классификации единиц измерения</returns>
		IMeasureClassificationTree CreateMeasureClassificationTree();

		/// <summary>
		/// Создать измеряемый объект
		/// </summary>
		/// <param name="name">Имя измеряемого объекта</param>
		/// <param name="code">Код измеряемого объекта</param>
		/// <param name="description">Описание измеряемого объекта</param>
		/// <param name="id">Идентификатор измеряемого объекта</param>
		/// <param name="storageType">Тип хранения измеряемого объекта</param>
		/// <returns>Вновь созданный измеряемый объекта</returns>
		IMeasureEntity CreateMeasureEntity(
			string name,
			string code = null,
			string description = null,
			Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Persistent
		);

		/// <summary>
		/// Создать дерево классификации определений свойств
		/// </summary>
		/// <param name="options">Параметры поведения дерева классификации определений свойств</param>
		/// <param name="allowedPropertyTypes">Разрешенные типы свойств</param>
		/// <returns>Дерево классификации определений свойств</returns>
		IPropDefClassificationTree CreatePropDefClassificationTree(
			PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None,
			IEnumerable<PropertyType> allowedPropertyTypes = null
		);

		/// <summary>
		/// Создать дерево классификации областей действия
		/// </summary>
		/// <param name="scopes">Области действия</param>
		/// <param name="options">Параметры поведения дерева классификации областей действия</param>
		/// <returns>Дерево классификации областей действия</returns>
		IScopeClassificationTree CreateScopeClassificationTree(IEnumerable<IPropertyOwnerScope> scopes, ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements);

		/// <summary>
		/// Создать дерево областей действия
		/// </summary>
		/// <param name="kind">Вид дерева областей действия (элементов, определений связей, эталонов)</param>
		/// <param name="linkDefinitionEnd">Конечная точка варианта связи определения связи</param>
		/// <param name="options">Параметры поведения дерева областей действия</param>
		/// <returns>Дерево областей действия</returns>
		IScopeTree CreateScopeTree(
			ScopeTreeKind kind,
			ILinkDefinitionEnd linkDefinitionEnd = null,
			ScopeTreeOptions options = ScopeTreeOptions.Default
		);

		/// <summary>
		/// Создать дерево администрирования прав доступа
		/// </summary>
		/// <returns>Дерево администрирования прав доступа</returns>
		ISecurityTree CreateSecurityTree();

		/// <summary>
		/// Создать дерево журнала событий
		/// </summary>
		/// <returns>Дерево журнала событий</returns>
		IEventLogTree CreateEventLogTree();

		/// <summary>
		/// Создать простое условие поиска с заданными параметрами
		/// </summary>
		/// <param name="contract">Целевой элемент, содержащий свойство или источник свойства</param>
		/// <param name="definition">Определение свойства или источника свойства</param>
		/// <param name="operation">Операция простого условия поиска</param>
		/// <param name="data">Значение свойства</param>
		/// <param name="linkDefinitionEnd">Конечная точка варианта связи определения связи. Работает только если DataLocation - элемент</param>
		/// <param name="options">Параметры простого условия поиска</param>
		/// <param name="id">Идентификатор простого условия поиска</param>
		/// <param name="storageType">Тип хранения простого условия поиска</param>
		/// <returns>Вновь созданное простое условие поиска</returns>
		ISimpleCondition CreateSimpleCondition(
			IContract contract,
			IPropertyDefinition definition,
			int operation,
			IPropertyValueData data,
			ILinkDefinitionEnd linkDefinitionEnd = null,
			int options = 0,
			Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Transient
		);

		/// <summary>
		/// Создать простое условие поиска с заданными параметрами
		/// </summary>
		/// <param name="searchConditionTargetQualifier">Целевой квалификатор условия поиска</param>
		/// <param name="operation">Операция простого условия поиска</param>
		/// <param name="data">Значение свойства</param>
		/// <param name="options">Параметры простого условия поиска</param>
		/// <param name="id">Идентификатор простого условия поиска</param>
		/// <param name="storageType">Тип хранения простого условия поиска</param>
		/// <returns>Вновь созданное простое условие поиска</returns>
		ISimpleCondition CreateSimpleCondition(
			ISearchConditionTargetQualifier searchConditionTargetQualifier,
			int operation,
			IPropertyValueData data,
			int options = 0,
			Guid? id = null,
			ObjectStorageType storageType = ObjectStorageType.Transient
		);

		/// <summary>
		/// Создать транзакцию
		/// </summary>
		/// <returns>Вновь созданная транзакция</returns>
		ITransaction StartTransaction();

		/// <summary>
		/// Получить активную транзакцию
		/// </summary>
		/// <returns>Активная транзакция</returns>
		ITransaction GetActiveTransaction();

		/// <summary>
		/// Получить перечень деревьев областей действия определений связей
		/// </summary>
		/// <param name="options">Параметры поведения деревьев областей действия определений связей</param>
		/// <returns>Перечень деревьев областей действия определений связей</returns>
		IReadOnlyList<IScopeTree> GetScopeTrees(ScopeTreeOptions options);

		/// <summary>
		/// Создать объект пакетной операции
		/// </summary>
		/// <returns>Объект пакетной операции</returns>
		IWideOperation CreateWideOperation();

		/// <summary>
		/// Получить перечень SQL-имен пользователей
		/// </summary>
		/// <returns>Перечень SQL-имен пользователей</returns>
		IReadOnlyList<DataContract.Struct.UserFromSqlData> GetSqlLogins();

		/// <summary>
		/// Разделить локацию измеряемых данных на составляющие
		/// </summary>
		/// <param name="location">Локация измеряемых данных</param>
		/// <returns>Составляющие локации измеряемых данных</returns>
		/// <remarks>Соединяет локацию измеряемого объекта (MeasureEntity) и абсолютный код определения источника свойств (PropertySource)</remarks>
		string SplitTcsLocation(string location);

		/// <summary>
		/// Получить множественные значения свойств множественных владельцев свойств множественных определений свойств
		/// </summary>
		/// <param name="propertyOwners">Владельцы свойств</param>
		/// <param name="propertyQualifiers">Квалификаторы (определений или источников) свойств</param>
		/// <returns>Множественные значения свойств множественных владельцев свойств множественных определений свойств</returns>
		/// <remarks>На некорректные указанные квалификаторы (неправильные уровни) возвращают отсутствующие (==null) значения</remarks>
		IReadOnlyDictionary<IPropertyOwner, IReadOnlyDictionary<IPropertyQualifier, IPropertyValue>> GetPropertyValues(
			IEnumerable<IPropertyOwner> propertyOwners,
			IEnumerable<IPropertyQualifier> propertyQualifiers
		);

		/// <summary>
		/// Проверить похожесть имени для указанного владельца свойств
		/// </summary>
		/// <param name="propertyOwner">Владелец свойства</param>
		/// <param name="name">Имя для владельца свойства</param>
		/// <returns>TRUE - имя похоже; FALSE - имя не похоже</returns>
		bool CheckSimilarName(IPropertyOwner propertyOwner, string name);

		/// <summary>
		/// Подготовиться к подписке на события
		/// </summary>
		void PrepareSubscribe();

		/// <summary>
		/// Завершить подготовку подписки на события
		/// </summary>
		void CompleteSubscribe();

		/// <summary>
		/// Преобразовать энумерабл в коллекцию объектов API
		/// </summary>
		/// <param name="enumerable">Интерфейс перечисления</param>
		/// <returns>Коллекция API</returns>
		IApiReadOnlyCollection<T> ToCollectionFromEnumerable<T>(IEnumerable<T> enumerable)
			where T : class, IApiObject;

		/// <summary>
		/// Создать условие совместимости для конечной точки варианта связи и элемента
		/// </summary>
		/// <param name="linkDefinitionEnd">Конечная точка варианта связи определения связи</param>
		/// <param name="element">Элемент</param>
		/// <returns>Условие совместимости для конечной точки варианта связи и элемента</returns>
		ICompatibilityConditionForElement CreateCompatibilityCondition(ILinkDefinitionEnd linkDefinitionEnd, IElement element);

		/// <summary>
		/// Создать условие совместимости для конечной точки варианта связи и значения свойства
		/// </summary>
		/// <param name="linkDefinitionEnd">Конечная точка варианта связи определения связи</param>
		/// <returns>Условие совместимости для конечной точки варианта связи и значения свойства</returns>
		ICompatibilityConditionForPropValue CreateCompatibilityCondition(ILinkDefinitionEnd linkDefinitionEnd);

		/// <summary>
		/// Создать перечень ограниченных свойств
		/// </summary>
		/// <param name="name">Имя перечня ограниченных свойств</param>
		/// <param name="code">Код перечня ограниченных свойств</param>
		/// <returns>Вновь созданный перечень ограниченных свойств</returns>
		IRestrictedList CreateRestrictedList(string name, string code = null);

		/// <summary>
		/// Выгрузить измерения
		/// </summary>
		/// <returns>Измерения, представленные в виде ХМЛ</returns>
		string ExportMeasurementsToXml();
	}
}
