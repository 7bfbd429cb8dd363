using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
    /// <summary>
    /// Реестр объектов пакета понятий <see cref="IConcept"/>.
    /// </summary>
    public interface IConceptsPackageRegistry : IModelRegistry
    {
        /// <summary>
        /// Фабрика объектов пакета. Используется: 
        /// 1)механизмом репозитория при создании объектов модели;
        /// 2)объектами модели, которым требуется создать другие объекты (например, копии).
        /// </summary>
        IConceptsPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Manager that holds the root concepts and the inheritance links between concept property
        /// sources.
        /// </summary>
        IConceptManager ConceptManager { get; }

        /// <summary>
        /// Собственное<see cref="IConcept"/> - единственное понятие для всех свойств запроса элементов из навигатора
        /// </summary>
        IConcept OwnConcept { get; }

        /// <summary>
        /// Элемент<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "элементы, соответствующие типу запроса"
        /// </summary>
        IConcept ElementConcept { get; }

        /// <summary>
        /// Документ<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "документы, соответствующие типу запроса"
        /// </summary>
        IConcept DocumentConcept { get; }

        /// <summary>
        /// Файл<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "файлы, соответствующие типу запроса"
        /// </summary>
        IConcept FileConcept { get; }

        /// <summary>
        /// Вид просмотра<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "виды просмотра, соответствующие типу запроса"
        /// </summary>
        IConcept ViewpointConcept { get; }

        /// <summary>
        /// Группа<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "группы, соответствующие типу запроса"
        /// </summary>
        IConcept GroupConcept { get; }

        /// <summary>
        /// Пригодность<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "назначение запроса"
        /// </summary>
        IConcept ApplicabilityConcept { get; }

        /// <summary>
        /// Именование и описание<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "обозначение/обозначение контрольно-измерительного процесса"
        /// </summary>
        IConcept NameAndDescriptionConcept { get; }

        /// <summary>
        /// Обозначение<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "обозначение изделия"
        /// </summary>
        IConcept CodeConcept { get; }

        /// <summary>
        /// Материалы<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "материал (детали)"
        /// </summary>
        IConcept MaterialsConcept { get; }

        /// <summary>
        /// Образцы сортамента<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "размер сортамента"
        /// </summary>
        IConcept SortamentExemplarsConcept { get; }

        /// <summary>
        /// Детали с места<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "компоновочная деталь"
        /// </summary>
        IConcept PartLibConcept { get; }

        /// <summary>
        /// Детали с места->Сборочный файл<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "сборочный файл"
        /// </summary>
        IConcept PartLibComponentLibConcept { get; }

        /// <summary>
        /// Детали с места->Сборочный файл->Сборочный файл<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "сборочный файл"
        /// </summary>
        IConcept PartLibComponentConcept { get; }

        /// <summary>
        /// Детали с места->Деталь<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "деталь"
        /// </summary>
        IConcept PartLibPartConcept { get; }

        /// <summary>
        /// Детали с места->Элементы монтажа<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "элемент монтажа"
        /// </summary>
        IConcept PartLibElementConcept { get; }

        /// <summary>
        /// Детали с места->Характеристики масс и центра масс<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "масса"
        /// </summary>
        IConcept PartLibMassConcept { get; }

        /// <summary>
        /// Детали с места->Материал<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "материал"
        /// </summary>
        IConcept PartLibMaterialConcept { get; }

        /// <summary>
        /// Детали с места->МетодСборки<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "Метод сборки"
        /// </summary>
        IConcept PartLibMethodConcept { get; }

        /// <summary>
        /// Детали с места->Детали с места->Представление<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "представление"
        /// </summary>
        IConcept PartLibPresentationConcept { get; }

        /// <summary>
        /// Детали с места->Детали с места->Покрытие<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "покрытие"
        /// </summary>
        IConcept PartLibCoatingConcept { get; }

        /// <summary>
        /// Детали с места->Представление компонента<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "представление компонента"
        /// </summary>
        IConcept PartLibComponentPresentationConcept { get; }

        /// <summary>
        /// Детали с места->Сечение изгибаемой детали<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "Сечение изгибаемой детали"
        /// </summary>
        IConcept PartLibSpcSectionConcept { get; }

        /// <summary>
        /// Детали с места->Горячая точка<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "горячая точка  (типовое изделие)"
        /// </summary>
        IConcept PartLibHotSpotsConcept { get; }

        /// <summary>
        /// Детали с места->Горячая точка1<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "горячая точка  (типовое изделие)"
        /// </summary>
        IConcept PartLibHotSpot1Concept { get; }

        /// <summary>
        /// Детали с места->Горячая точка2<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "горячая точка  (типовое изделие)"
        /// </summary>
        IConcept PartLibHotSpot2Concept { get; }

        /// <summary>
        /// Детали с места->Горячая точка3<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "горячая точка  (типовое изделие)"
        /// </summary>
        IConcept PartLibHotSpot3Concept { get; }

        /// <summary>
        /// Поставщики/Изготовители<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "поставщик/изготовитель материала (детали)"
        /// </summary>
        IConcept ManufacturersSuppliersConcept { get; }

        /// <summary>
        /// Изготовитель<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "изготовитель (прибора)"
        /// </summary>
        IConcept ManufacturerConcept { get; }

        /// <summary>
        /// Изготовитель/Поставщик<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "изготовитель/поставщик изделия"
        /// </summary>
        IConcept ProductManufacturerSupplierConcept { get; }

        /// <summary>
        /// Интеграция<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "в цепи производства"
        /// </summary>
        IConcept IntegrationConcept { get; }

        /// <summary>
        /// Интеграция->Связь с 1С<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "<связь с 1с,"? параметр="Связи с 1С",код="LinksConcept1C"">
        /// </summary>
        IConcept LinkTo1CConcept { get; }

        /// <summary>
        /// Интеграция->Внешние объекты<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "?внешние объекты?"
        /// </summary>
        IConcept ExternalObjectsConcept { get; }

        /// <summary>
        /// Интеграция->Интеграция->Loodsman<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "?свойства объекта связывания РП </loodsman>"
        /// </summary>
        IConcept LoodsmanConcept { get; }

        /// <summary>
        /// Интеграция->Интеграция->Loodsman->Учетная запись Loodsman<see cref="IConcept"/> - корневое понятие для вычисляемого поля-свойства "Свойства учетной записи Loodsman"
        /// </summary>
        IConcept LoodsmanDocsConcept { get; }

        /// <summary>
        /// Built-in concept for standard part classes.
        /// </summary>
        IConcept StandardPartClassesConcept { get; }

        /// <summary>
        /// Строка фабрики динамически насаживаемых понятий
        /// </summary>
        IConcept DynamicValueElementFactoryTableRowConcept { get; }

        /// <summary>
        /// Every concept in the package, not only the roots.
        /// </summary>
        IModelCollection<IConcept> AllConcepts { get; }

        /// <summary>
        /// Инициализировать.
        /// </summary>
        void Init(IPropertiesModelRegistry registry);

        /// <summary>
        /// Создать корневое понятие.
        /// </summary>
        IConcept CreateRootConcept(Guid id, string name);

        /// <summary>
        /// Создать корневое понятие.
        /// </summary>
        IConcept CreateRootConcept(string name);

        /// <summary>
        /// Создать понятие.
        /// </summary>
        IConcept CreateConcept(IConcept superConcept, Guid id, string name, string code = null);

        /// <summary>
        /// Создать понятие.
        /// </summary>
        IConcept CreateConcept(IConcept superConcept, string name, string code = null);

        /// <summary>
        /// Создать понятие.
        /// </summary>
        IConcept CreateConcept(Guid id, string name, string code = null);

        /// <summary>
        /// Создать понятие.
        /// </summary>
        IConcept CreateConcept(string name, string code = null);

        /// <summary>
        /// Встроенные понятия.
        /// </summary>
        IList<IConcept> GetBuiltinConcepts(int classId);

        /// <summary>
        /// Prefetch methods load related data for a whole batch in one pass, so that later per-item
        /// access does not query item by item.
        /// </summary>
        void PrefetchContractPropertySources(List<IContract> contracts);

        /// <summary>
        /// Loads the property sources of the listed concepts in advance.
        /// </summary>
        void PrefetchConceptPropertySources(List<IConcept> concepts);

        /// <summary>
        /// Looks up a concept property source by its absolute code; see ParseConceptAbsoluteCode
        /// for how such codes split into parts.
        /// </summary>
        IConceptPropertySource GetConceptPropertySourceByAbsoluteCode(string absoluteCode);

        /// <summary>
        /// Loads the property sources of the given contracts.
        /// </summary>
        void PrefetchPropertySources(ICollection<IContract> contracts);

        /// <summary>
        /// Loads the customized property sources of the given contracts.
        /// </summary>
        void PrefetchCustomizedPropertySources(ICollection<IContract> contracts);

        /// <summary>
        /// Loads the property definitions that the given property sources refer to.
        /// </summary>
        void PrefetchPropertyDefinitions(ICollection<IPropertySource> propertySources);

        /// <summary>
        /// Loads the property sources declared by the contracts themselves.
        /// </summary>
        void PrefetchSelfContractPropertySources(ICollection<IContract> contracts);

        /// <summary>
        /// Loads string attributes of the property definitions of the given sources.
        /// </summary>
        void PrefetchPropDefStringAttributes(ICollection<IPropertySource> propertySources);

        /// <summary>
        /// Loads the concepts assigned to the given owner scope items.
        /// </summary>
        void PrefetchAssignedConcepts(ICollection<IPropertyOwnerScopeItem> scopeItems);

        /// <summary>
        /// Loads the appointed concepts of the given owner scope items.
        /// </summary>
        void PrefetchAppointedConcepts(ICollection<IPropertyOwnerScopeItem> scopeItems);

        /// <summary>
        /// Loads the own properties of the given owner scope items.
        /// </summary>
        void PrefetchOwnProperties(ICollection<IPropertyOwnerScopeItem> scopeItems);

        /// <summary>
        /// Loads the full set of descendants of the concept.
        /// </summary>
        void FetchAllSubConcepts(IConcept concept);

        /// <summary>
        /// Loads the full set of ancestors of the concept.
        /// </summary>
        void FetchAllSuperConcepts(IConcept concept);

        /// <summary>
        /// Batch form that loads the ancestors of several concepts together.
        /// </summary>
        void FetchAllSuperConcepts(IEnumerable<IConcept> concepts);

        /// <summary>
        /// Finds a concept by its own code, without naming a parent.
        /// </summary>
        IConcept GetConceptByCode(string code);

        /// <summary>
        /// Finds a concept by code among the children of the given parent, since one code can occur
        /// under different parents.
        /// </summary>
        IConcept GetConceptByCode(string code, IConcept superConcept);

        /// <summary>
        /// Получить код специального понятия-параметра.
        /// </summary>
        string GetConceptCodeAttribute(Guid superConceptId);

        /// <summary>
        /// Splits an absolute code into the chain of codes along the hierarchy.
        /// </summary>
        IList<string> ParseConceptAbsoluteCode(string absoluteCode);

        /// <summary>
        /// Returns the topmost concepts of the input that do not depend on other concepts in the
        /// same input.
        /// </summary>
        IEnumerable<IConcept> GetHighIndependentConcepts(ICollection<IConcept> inputConcepts);

        /// <summary>
        /// Tells whether the given contract is one of the special built-in concepts.
        /// </summary>
        bool IsSpecialConcept(IContract concept);

        /// <summary>
        /// Получить все встроенные понятия для понятия "Файл"<see cref="IConcept.AbsoluteCode">"СвойстваФайла"</see>
        /// </summary>
        /// <returns>Список понятий</returns>
        IList<IConcept> GetFileBuiltinConcepts();

        /// <summary>
        /// Получить все встроенные понятия для понятия "Документ"<see cref="IConcept.AbsoluteCode">"СвойстваДокумента"</see>
        /// </summary>
        /// <returns>Список понятий</returns>
        IList<IConcept> GetDocumentBuiltinConcepts();

        /// <summary>
        /// Получить все встроенные понятия для понятия "Позиция классификации"<see cref="IConcept.AbsoluteCode">"СвойстваЭлемента"</see>
        /// </summary>
        /// <returns>Список понятий</returns>
        IList<IConcept> GetClassificationItemBuiltinConcepts();

        /// <summary>
        /// Получить все встроенные понятия для понятия "Вид просмотра"<see cref="IConcept.AbsoluteCode">"СвойстваВидаПросмотра"</see>
        /// </summary>
        /// <returns>Список понятий</returns>
        IList<IConcept> GetViewpointBuiltinConcepts();

        /// <summary>
        /// Получить все встроенные понятия для понятия "Спправвочник"<see cref="IConcept.AbsoluteCode">"СвойстваУзлаСправочника"</see>
        /// </summary>
        /// <returns>Список понятий</returns>
        IList<IConcept> GetReferenceCatalogNodeBuiltinConcepts();

        /// <summary>
        /// Finds a concept by its full code path through the hierarchy.
        /// </summary>
        IConcept GetConceptByAbsoluteCode(string absoluteCode);

        /// <summary>
        /// Returns the concept with the given identifier.
        /// </summary>
        IConcept GetConcept(Guid id);

        /// <summary>
        /// Returns the model concept that wraps the given data object.
        /// </summary>
        IConcept GetConcept(IConceptData data);

        /// <summary>
        /// Returns the concept property source with the given identifier.
        /// </summary>
        IConceptPropertySource GetConceptPropertySource(Guid guid);

        /// <summary>
        /// Returns the model property source that wraps the given data object.
        /// </summary>
        IConceptPropertySource GetConceptPropertySource(IConceptPropertySourceData data);

        /// <summary>
        /// Returns the appointer with the given identifier.
        /// </summary>
        IConceptAppointer GetConceptAppointing(Guid id);

        /// <summary>
        /// Returns the appointer that wraps the given data object.
        /// </summary>
        IConceptAppointer GetConceptAppointing(IConceptAppointerData data);

        /// <summary>
        /// Creates a property source that links the concept to the given property source.
        /// </summary>
        IConceptPropertySource CreateConceptPropertySource(IConcept concept, IPropertySource propertySource);

        /// <summary>
        /// Resolves contract property sources from a list of core object identifiers.
        /// </summary>
        IEnumerable<IContractPropertySource> GetContractPropertySourcesByIdentifiers(List<CoreObjectIdentifier> coreObjectIdentifiers);

        /// <summary>
        /// Clears the cached answers to sub-concept and super-concept checks; call this after the
        /// hierarchy changes, otherwise old answers may stay in use.
        /// </summary>
        void ClearIsSubConceptAndIsSuperConceptCaches();

        /// <summary>
        /// Replaces the source used to resolve built-in concepts.
        /// </summary>
        void SetBuiltinConceptsSource(IBuiltinConceptsSource builtinConceptsSource);
    }
}
