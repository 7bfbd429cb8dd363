/*
 * Deploys the properties model into a registry in one pass: property definitions and their catalog
 * tree first, then concepts that expose those definitions as property sources, then link
 * definitions joining concepts, then an empty formula catalog, and last the permanent runtime
 * classes and the security part. The order of the regions is required because later steps take the
 * objects that earlier steps return. Concepts, table columns and link-end sources all receive
 * definitions, enum items or concept property sources held in local variables. Small helpers of
 * this partial class are called along the way with the definition registry, the registry or a
 * catalog node. State passes between steps only through those locals and the registry passed in.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using PropertySourceData = Welletec.Polynom.Wrapper.Properties.PropertySourceData;

public static partial class PropertiesModelDeployer
{
    #region Methods

    /// <summary>
    /// Builds the entire model by straight-line calls and makes no check for objects already
    /// present in the registry, so each create call runs once per invocation. Any step that throws
    /// stops the method part way, with everything created up to that point left in the registry.
    /// The accessControlManager argument is not passed to any call made here.
    /// </summary>
    internal static void InnerDeploy(IPropertiesModelRegistry registry, IAccessControlManager accessControlManager)
    {
        #region DefinitionForest

        // The three results are thrown away with discards, so these lines exist only for whatever
        // the property getters do when read. They run before CreateUniqueStorageNumbers and before
        // any definition is created; keep that position if the getters do any work on first read.
        _ = registry.ConceptsPackageRegistry.ConceptManager;
        _ = registry.StandardReferencesPackageRegistry.ReferencesManager;
        _ = registry.StandardReferencesPackageRegistry.AllStandardReferences;
        // Runs ahead of every create call in this method, so whatever it sets up in the registry
        // is in place before the first definition, concept or link is made.
        CreateUniqueStorageNumbers(registry);

        // Every property definition below is created through this registry. The catalog node
        // passed to each create call only decides where the definition sits in the tree, not how
        // it behaves.
        IPropertyDefinitionsPackageRegistry forest = registry.PropertyDefinitionsPackageRegistry;

        // The root of the definition tree. Each catalog node created directly in this method is a
        // child of this node, or a child of one of its children, so deleting or renaming it
        // affects the whole tree.
        IPropDefGroup commonPropDefs = forest.CreatePropDefCatalog().CreatePropertyDefinitionCatalogNode(
            CommonPropertiesId, "Общие свойства");

        // Each string definition takes an id constant, a catalog node, a display name and an
        // @-prefixed string, in that order. nameDefinition is reused by the name-and-description
        // concept, the classifier concept and the lookups on sub-concepts further down, so it must
        // exist before any concept is made.
        IStringPropertyDefinition nameDefinition = forest.CreateStringPropertyDefinition(
            Definitions.NameId, commonPropDefs, "Наименование", "@Name");
        // designationDefinition is attached to the document concept, to the part concept (where it
        // is used in model families by default) and to the constructive element concept.
        IStringPropertyDefinition designationDefinition = forest.CreateStringPropertyDefinition(
            Definitions.DesignationId, commonPropDefs, "Обозначение", "@Designation");
        // The cast to IAbleToHaveDescription is an explicit reference cast; if the returned object
        // did not implement that interface the line would throw InvalidCastException. The same
        // pattern sets descriptions on several other definitions below.
        IStringPropertyDefinition designationKdDefinition = forest.CreateStringPropertyDefinition(
            Definitions.DesignationKdId, commonPropDefs, "Обозначение КД", "@DesignationKD");
        ((IAbleToHaveDescription)designationKdDefinition).Description = "Обозначение основного конструкторского документа";
        // The RTF description definition is attached to the name-and-description concept;
        // SetDescriptionDynamic is later called on five of its sub-concepts, but not on that
        // concept itself.
        IRtfPropertyDefinition descriptionDefinition = forest.CreatePropDefRtf(Definitions.DescriptionId,
                                                                               commonPropDefs, "Описание", "@Description");
        // Going by the ids: modifiedDateDefinition holds the definition created with
        // Definitions.DateOfCreationId, and createDateDefinition the one created with
        // Definitions.DateOfLastChangeId. The file concept below attaches both through these
        // variables, so check the ids, not the variable names, when changing either.
        IDateTimePropertyDefinition modifiedDateDefinition = forest.CreateDateTimePropertyDefinition(Definitions.DateOfCreationId,
                                                             commonPropDefs, "Дата создания", "@DateCreated");
        IDateTimePropertyDefinition createDateDefinition = forest.CreateDateTimePropertyDefinition(Definitions.DateOfLastChangeId, commonPropDefs,
                                                           "Дата последнего изменения", "@DateModified");
        // The creator, editor and unique-id definitions are not kept in variables. The AddCreator,
        // AddEditor and AddUniqueId concept helpers below receive only the definition registry,
        // not these definitions.
        forest.CreateStringPropertyDefinition(Definitions.CreatorId, commonPropDefs, "Создал", "@Creator");
        forest.CreateStringPropertyDefinition(Definitions.EditorId, commonPropDefs, "Изменил", "@Editor");
        // Size is the only definition in this group that takes a measure entity from a registry
        // property; quantity, further down, passes null in the same argument position.
        IDoublePropertyDefinition sizeDef = forest.CreatePropDefDouble(Definitions.SizeId, commonPropDefs, "Размер",
                                               registry.MeasurementsModelRegistry.SizeMeasureEntity, "@Size");
        forest.CreateStringPropertyDefinition(Definitions.UniqueIdId, commonPropDefs, "Уникальный идентификатор", "@UniqueId");

        // Both code definitions, like the product-name, delivery and origin definitions after
        // them, are attached to the part concept below and marked dynamic there.
        IStringPropertyDefinition okpCodeDefinition = forest.CreateStringPropertyDefinition(Definitions.OkpCodeId, commonPropDefs, "Код ОКП",
                "@okpcode");
        IStringPropertyDefinition okpd2CodeDefinition = forest.CreateStringPropertyDefinition(Definitions.Okpd2CodeId, commonPropDefs, "Код ОКПД2",
                "@okpd2code");
        IStringPropertyDefinition productNameDefinition = forest.CreateStringPropertyDefinition(Definitions.ProductNameInOrderId, commonPropDefs,
                "Наименование при заказе", "@ProductNameInOrder");
        // The items of this enum are created with GUIDs parsed from literals, so every deployment
        // gives them the same ids. The personal-data enums further down use calls without a GUID,
        // so their ids come from the creator instead.
        IEnumPropertyDefinition deliveryDocumentTypeDef = forest.CreateEnumPropertyDefinition(Definitions.DeliveryDocumentTypeId, commonPropDefs,
                "Вид документа на поставку", "@deliverydocument_type");
        deliveryDocumentTypeDef.AddItem(new Guid("F9004884-008F-4D15-A6CF-3410CAF738C7"), "Государственный (национальный)");
        deliveryDocumentTypeDef.AddItem(new Guid("50544022-AA19-49D8-884F-17C63E48F68B"), "Межгосударственный (международный)");
        deliveryDocumentTypeDef.AddItem(new Guid("34525C58-EDAE-4899-A7FD-DAC534ABD975"), "Отраслевой");
        deliveryDocumentTypeDef.AddItem(new Guid("2A41193C-3BDE-4F12-8D0E-CE02EAB6BDAB"), "Предприятия");
        deliveryDocumentTypeDef.AddItem(new Guid("142194F9-B398-4EEF-84DF-85942197D495"), "Каталог поставщика");
        deliveryDocumentTypeDef.AddItem(new Guid("14D639F0-8BFE-4C74-9F0D-BF362D67E8DD"), "Прочее");
        IEnumPropertyDefinition originPlaceDef = forest.CreateEnumPropertyDefinition(Definitions.OriginPlaceId, commonPropDefs,
                "Источник поступления", "@OriginPlace");
        originPlaceDef.AddItem(new Guid("6549202A-E78E-4B78-A196-14143A006DC8"), "Изготовляемое");
        originPlaceDef.AddItem(new Guid("67AE12BE-3523-402B-9669-5869E9E160D8"), "Покупное");
        originPlaceDef.AddItem(new Guid("E0C488A4-EACD-4D91-8B6E-152A66F0E16A"), "Кооперация");
        originPlaceDef.AddItem(new Guid("9117B1FD-9556-4E35-B21A-B25BD18440CB"), "Прочее");
        // Three image definitions share the same group. On the part concept only the first is also
        // marked special; all three are marked dynamic.
        IImagePropertyDefinition pictureDefinition = forest.CreatePropDefImage(Definitions.PictureId, commonPropDefs, "Изображение", "@Picture");
        IImagePropertyDefinition picture2Definition = forest.CreatePropDefImage(Definitions.Picture2Id, commonPropDefs, "Изображение 2",
                "@Picture2");
        IImagePropertyDefinition picture3Definition = forest.CreatePropDefImage(Definitions.Picture3Id, commonPropDefs, "Изображение 3",
                "@Picture3");
        // The quantity definition backs the quantity concept, which in turn becomes the role
        // concept of the consists-of link definition near the end.
        IDoublePropertyDefinition quantityDefinition = forest.CreatePropDefDouble(Definitions.QuantityId, commonPropDefs, "Количество", null, "@Quantity");
        forest.CreateStringPropertyDefinition(Definitions.NoteId, commonPropDefs, "Примечание", "@Note");

        // A sub-node of the common group. Its only definition is the document-type enum with a
        // single item, and that source is made mandatory on the document concept.
        IPropDefGroup documentPropDefs = commonPropDefs.CreatePropertyDefinitionCatalogNode(DocumentPropertiesId, "Свойства документов");

        IEnumPropertyDefinition documentModelType = forest.CreateEnumPropertyDefinition(Definitions.DocumentTypeId, documentPropDefs,
                "Тип документа", "@DocumentType");
        documentModelType.AddItem(new Guid("4FD7F809-2DD0-42E6-A2E3-50C8AA31717F"), "Документ");

        // The component library node has six direct children: five created here by name (common,
        // mass, specification, element and CAD) plus the dynamic-value catalog built by a helper.
        // The CAD node in turn holds the viewpoint and hot-spot nodes.
        var partLibPropertiesDefinitions = commonPropDefs.CreatePropertyDefinitionCatalogNode(PartLibPropertiesId, "Библиотека компонентов");

        var partLibCommonPropertiesDefinitions = partLibPropertiesDefinitions.CreatePropertyDefinitionCatalogNode(PartLibCommonPropertiesId, "Общие");
        var partLibWeightingPropertiesDefinitions = partLibPropertiesDefinitions.CreatePropertyDefinitionCatalogNode(PartLibMassPropertiesId, "Массоцентровочные характеристики");
        var partLibSpecificationPropertiesDefinitions = partLibPropertiesDefinitions.CreatePropertyDefinitionCatalogNode(PartLibSpecificationPropertiesId, "Спецификация");
        var partLibElementPropertiesDefinitions = partLibPropertiesDefinitions.CreatePropertyDefinitionCatalogNode(PartLibElementPropertiesId, "Элемент библиотеки компонентов");
        // The dynamic-value catalog is created between the sibling groups. The helper builds it
        // under the component library node, and the dimension-type and K3D designation definitions
        // below are placed in it.
        var dynamicValueElementFactoryTableRowPropertyDefinitionCatalog = CreateDynamicValueElementFactoryTableRowPropertyDefinitionCatalog(partLibPropertiesDefinitions);
        var partLibCadPropertiesDefinitions = partLibPropertiesDefinitions.CreatePropertyDefinitionCatalogNode(PartLibCadPropertiesId, "Интеграция с CAD");
        var partLibViewpointPropertiesDefinitions = partLibCadPropertiesDefinitions.CreatePropertyDefinitionCatalogNode(PartLibViewpointPropertiesId, "Представления");
        var partLibHotSpotsPropertiesDefinitions = partLibCadPropertiesDefinitions.CreatePropertyDefinitionCatalogNode(PartLibHotSpotsPropertiesId, "Характерные точки");

        // A measure entity fetched by a code string. The result is passed to partLibMassDefinition
        // here and to the gross and net mass definitions in the product description group.
        IMeasureEntity massMeasureEntity = registry.MeasurementsModelRegistry.GetMeasureEntityByCode("V16F0ACEB123048408CFC1292992D9C44");
        // The variant and default-view definitions live in the viewpoint node. The default-view
        // definition is also added as a column of the table built below and as a dynamic source of
        // the method concept.
        IStringPropertyDefinition partLibVariantDefinition = forest.CreateStringPropertyDefinition(Definitions.VariantId, partLibViewpointPropertiesDefinitions, "Исполнение", "@Variant");
        IBooleanPropertyDefinition partLibDefaultViewDefinition = forest.CreatePropDefBoolean(Definitions.DefaultViewId, partLibViewpointPropertiesDefinitions, "Представление по умолчанию", "@DefaultView");
        ((IAbleToHaveDescription)partLibDefaultViewDefinition).Description = "Определяет представление, которое используется по умолчанию при вставке изделия из справочника в CAD-систему";

        IDoublePropertyDefinition partLibMassDefinition = forest.CreatePropDefDouble(Definitions.PartLibMassId, partLibWeightingPropertiesDefinitions, "Масса", massMeasureEntity, "@MACC");
        // These four string definitions in the common component node are each attached to the part
        // concept, and each is marked dynamic there.
        IStringPropertyDefinition partLibProductClassDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibProductClassId, partLibCommonPropertiesDefinitions, "Вид изделия", "@product_class");
        IStringPropertyDefinition partLibProductGroupDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibProductGroupId, partLibCommonPropertiesDefinitions, "Группа изделий", "@product_group");
        IStringPropertyDefinition partLibDocDesignationDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibDocDesignationId, partLibCommonPropertiesDefinitions, "Обозначение стандарта", "@DocDesignation");
        IStringPropertyDefinition partLibDimensionTypedDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibDimensionTypeId, partLibCommonPropertiesDefinitions, "Типоразмер", "@dimension_type");
        // Five integer definitions for the specification node. All five are attached to the
        // specification section concept below, where only the section number is made mandatory.
        IIntegerPropertyDefinition partLibSpcSectionDefinition = forest.CreatePropDefInteger(Definitions.PartLibSpcSectionId, partLibSpecificationPropertiesDefinitions, "Номер раздела", "@spcSection");
        IIntegerPropertyDefinition partLibSpcSubSectionDefinition = forest.CreatePropDefInteger(Definitions.PartLibSpcSubSectionId, partLibSpecificationPropertiesDefinitions, "Номер подраздела", "@spcSubSection");
        IIntegerPropertyDefinition partLibSpcNestedSectionDefinition = forest.CreatePropDefInteger(Definitions.PartLibSpcNestedSectionId, partLibSpecificationPropertiesDefinitions, "Номер вложенного раздела", "@spcNestedSection");
        IIntegerPropertyDefinition partLibSpcNestedBlockDefinition = forest.CreatePropDefInteger(Definitions.PartLibSpcNestedBlockId, partLibSpecificationPropertiesDefinitions, "Номер вложенного блока", "@spcNestedBlock");
        IIntegerPropertyDefinition partLibSpcAdditionalBlockDefinition = forest.CreatePropDefInteger(Definitions.PartLibSpcAdditionalBlockId, partLibSpecificationPropertiesDefinitions, "Номер блока для дополнительного раздела", "@spcAdditionalBlock");
        // This enum is shared by three concepts: materials and sortament exemplars default to its
        // Materials item with IsDefaultIfEmpty, while the part concept attaches it with
        // IsDefaultIfEmpty set to false and no default.
        IEnumPropertyDefinition partLibSpcSectionNameItemDefinition = forest.CreateEnumPropertyDefinition(Definitions.PartLibSpcSectionNameId, partLibSpecificationPropertiesDefinitions, "Раздел спецификации", "@spcSectionName");
        partLibSpcSectionNameItemDefinition.AddItem(new Guid("BB85EAB6-D4A8-4557-8DB7-B87428C08648"), "Стандартные изделия");
        partLibSpcSectionNameItemDefinition.AddItem(new Guid("A7FDFA90-A9C3-47B9-9540-7B199BEAD52C"), "Прочие изделия");
        partLibSpcSectionNameItemDefinition.AddItem(new Guid("FE6E4978-A42E-40D7-9B34-53A4CA5EBE37"), "Сборочные единицы");
        partLibSpcSectionNameItemDefinition.AddItem(new Guid("C89EE860-16F8-4ECA-9C12-AD6FA320C127"), "Детали");
        // The Materials item is kept because it is the default section for the materials and
        // sortament concepts (set further down).
        var partLibSpcSectionNameMaterialsItemDefinition = partLibSpcSectionNameItemDefinition.AddItem(new Guid("E12BDDA2-8685-413A-B815-FD9FF2510B3B"), "Материалы");
        partLibSpcSectionNameItemDefinition.AddItem(new Guid("06BAA912-7C5E-47AE-8F49-64E7FA41F0FC"), "Документация");
        partLibSpcSectionNameItemDefinition.AddItem(new Guid("0293F23B-0171-4815-9883-2989BA616D63"), "Комплексы");
        partLibSpcSectionNameItemDefinition.AddItem(new Guid("6D22EC46-886D-4F1F-8B54-EDF26601B278"), "Комплекты");
        // The column-list definition receives a fixed default string on the specification section
        // concept further down, applied when the value is empty.
        IStringPropertyDefinition partLibSpcColumnsDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibSpcColumnsId, partLibSpecificationPropertiesDefinitions, "Список колонок", "@spcColumns");
        // This helper takes only the definition registry, so where the resulting enum sits in the
        // catalog tree is decided inside it. Its result is attached to the part concept as a
        // dynamic source.
        var partLibSpcObjectCreationModeEnumPropertyDefinition = CreatePartLibSpcObjectCreationModeEnumPropertyDefinition(forest);
        // Both results go to CreateDynamicValueElementFactoryTableRowConcept in the concept
        // region, so these two calls must run before that one.
        IStringPropertyDefinition symbolicDimensionTypeStringPropertyDefinition = CreateDynamicValueDimensionTypeStringPropertyDefinition(forest, dynamicValueElementFactoryTableRowPropertyDefinitionCatalog);
        IStringPropertyDefinition designationK3dStringPropertyDefinition = CreateDynamicValueDesignationK3dStringPropertyDefinition(forest, dynamicValueElementFactoryTableRowPropertyDefinitionCatalog);
        // The location and method-location definitions are each attached to one concept below
        // (component library and component presentation) as dynamic, hidden and unique sources.
        IStringPropertyDefinition partLibLocationDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibLocationId, partLibElementPropertiesDefinitions, "ID компонента", "@plOldPartLibLocation");
        IStringPropertyDefinition partLibMethodLocationDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibMethodLocationId, partLibElementPropertiesDefinitions, "ID представления компонента", "@plOldPartLibMethodLocation");
        forest.CreateStringPropertyDefinition(Definitions.PartLibCodeId, partLibElementPropertiesDefinitions, "Код класса библиотеки компонентов", "@PartLibCode");
        // The table returned here gets the code column later in this method and is passed to the
        // same element-factory helper for two concepts. Those three uses need this object, so keep
        // this call ahead of them.
        var elementFactoryCodePropertyDefinitionTable = CreateElementFactoryCodePropDefTable(forest, partLibElementPropertiesDefinitions);
        // The front item is kept in a variable because it becomes the default of the view source
        // on the presentation concept; the other five items are not referenced again.
        IEnumPropertyDefinition partLibViewDefinition = forest.CreateEnumPropertyDefinition(Definitions.PartLibViewId, partLibViewpointPropertiesDefinitions, "Вид", "@B1D4_0BCB250BAC304E87");
        partLibViewDefinition.AddItem(new Guid("0721F4FD-87DF-4098-B54A-6538A4BD98FF"), "Сверху");
        partLibViewDefinition.AddItem(new Guid("880EFE53-3715-4258-8E22-7B275A6CFA00"), "Сзади");
        partLibViewDefinition.AddItem(new Guid("DE4CD60A-FD37-43F1-B4F1-CD866F701997"), "Слева");
        partLibViewDefinition.AddItem(new Guid("6E1F8AB4-EB45-4071-B9FC-31601058A495"), "Снизу");
        var frontViewEnumPropertyDefinitionItem = partLibViewDefinition.AddItem(new Guid("56B1076B-8DD3-4C46-BA2F-0F8DB7282BA9"), "Спереди");
        partLibViewDefinition.AddItem(new Guid("DBDAC9FB-5E1D-4C5F-8169-7B91D9431DEF"), "Справа");
        // Only the standard item is kept, as the default of the detail-level source on the
        // presentation concept.
        IEnumPropertyDefinition partLibDetalizationDefinition = forest.CreateEnumPropertyDefinition(Definitions.PartLibDetalizationId, partLibViewpointPropertiesDefinitions, "Детализация", "@B1D4_176A3FC790C04A01");
        partLibDetalizationDefinition.AddItem(new Guid("18F7027E-9EDB-4226-9562-CF61809602FA"), "Расширенный");
        var partLibDetalizationStandardEnumPropertyDefinitionItem = partLibDetalizationDefinition.AddItem(new Guid("67E28125-E7CC-418D-84F8-B026F82ADB05"), "Стандартный");
        partLibDetalizationDefinition.AddItem(new Guid("1FE3364F-4AE3-4EFB-9514-963ED749535B"), "Упрощенный");
        partLibDetalizationDefinition.AddItem(new Guid("5BD06919-1A1B-44B8-B5C9-DC18617956A2"), "Условный");
        IStringPropertyDefinition partLibConfigurationDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibConfigurationId, partLibViewpointPropertiesDefinitions, "Конфигурация", "@ConfigModel");
        IStringPropertyDefinition partLibExchangeFileDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibExchangeFileId, partLibViewpointPropertiesDefinitions, "Файл обмена", "@GraphicExchangeFile");
        // The cut-into-sections flag is used three ways: as the definition itself, as a table
        // column whose value is set to false, and as a dynamic source of the method concept.
        IBooleanPropertyDefinition partLibCutIntoSectionsDefinition = forest.CreatePropDefBoolean(Definitions.CutIntoSectionsId, partLibViewpointPropertiesDefinitions, "Рассекать на разрезах", "@CutIntoSections");
        ((IAbleToHaveDescription)partLibCutIntoSectionsDefinition).Description = "Определяет, как будут отображаться компоненты модели на разрезах и сечениях (в том числе местных разрезах и сечениях) ассоциативного чертежа. Если \"Да\", то компонент, попавший в секущую плоскость, отображается разрезанным. Если \"Нет\", то компонент будет отображаться целым на разрезах и сечениях.";
        IStringPropertyDefinition partLibFragmentNameDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibFragmentNameId, partLibViewpointPropertiesDefinitions, "Имя фрагмента", "@LfrFragName");
        // The last item added to this enum is the one kept, as the default instrument of the
        // method concept.
        IEnumPropertyDefinition partLibInstrumentDefinition = forest.CreateEnumPropertyDefinition(Definitions.PartLibInstrumentId, partLibViewpointPropertiesDefinitions, "Инструмент", "@MethodInstrumentProp");
        partLibInstrumentDefinition.AddItem(new Guid("70FEECAD-B872-4716-9528-4A57B9548BD4"), "AutoCAD");
        partLibInstrumentDefinition.AddItem(new Guid("B9BB319C-BC84-428C-8108-84DF9745E23E"), "Autodesk Inventor");
        partLibInstrumentDefinition.AddItem(new Guid("C3200081-5CF1-44EF-8ECA-D08AF3B7D58B"), "SolidWorks");
        // This item is kept as the default instrument of the method concept (set further down).
        var partLibInstrumentKompasEnumPropertyDefinitionItem = partLibInstrumentDefinition.AddItem(new Guid("F3F2D912-BE0E-44E0-9467-ECDEC3DB021F"), "КОМПАС-3D");
        IBooleanPropertyDefinition partLibShowAxisDefinition = forest.CreatePropDefBoolean(Definitions.PartLibShowAxisId, partLibViewpointPropertiesDefinitions, "Отрисовка оси", "@A86A9_3B123C4E6E6D49A9");
        // The URL and method-body definitions are attached to the method concept with no flags,
        // unlike most of its other sources.
        IStringPropertyDefinition partLibUrlDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibUrlId, partLibViewpointPropertiesDefinitions, "Путь к файлу", "@URL");
        IStringPropertyDefinition partLibMethodBodyDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibMethodBodyId, partLibViewpointPropertiesDefinitions, "Файл", "@MethodBody");
        // These four viewpoint definitions are added as columns of the table built from
        // loodsmanObjectPropDefs and as dynamic sources of the method concept. The document-name
        // definition created later in the same node only becomes a column.
        IStringPropertyDefinition loodsmanDocGuidStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.LoodsmanDocGuidId, partLibViewpointPropertiesDefinitions, "Идентификатор документа ЛОЦМАН:PLM", "@LoodsmanDocGUID");
        IStringPropertyDefinition loodsmanDocKeyAttrStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.LoodsmanDocKeyAttrId, partLibViewpointPropertiesDefinitions, "Ключевой атрибут документа ЛОЦМАН:PLM", "@LoodsmanDocKeyAttr");
        IStringPropertyDefinition loodsmanDocTypeStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.LoodsmanDocTypeId, partLibViewpointPropertiesDefinitions, "Тип документа ЛОЦМАН:PLM", "@LoodsmanDocType");
        IStringPropertyDefinition loodsmanDocVersionStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.LoodsmanDocVersionId, partLibViewpointPropertiesDefinitions, "Версия документа ЛОЦМАН:PLM", "@LoodsmanDocVersion");
        // The 2D item is not kept; only the 3D item is referenced later, both as an object for the
        // method concept default and through its GUID constant for the table column default.
        IEnumPropertyDefinition partLibPresentationTypeDefinition = forest.CreateEnumPropertyDefinition(Definitions.PartLibPresentationTypeId, partLibViewpointPropertiesDefinitions, "Тип представления", "@TypePresentationProp");
        partLibPresentationTypeDefinition.AddItem(new Guid("47EA6298-48DA-4A19-A94A-0EC3DEF05EFE"), "2D");
        // The GUID comes from a shared constant because the same value picks the Loodsman table
        // column's default further down.
        var threeDPresentationType = partLibPresentationTypeDefinition.AddItem(new Guid(Guid3DPresentationType), "3D");
        // Both enums are built by helpers that take only the definition registry. Each result
        // becomes a table column with a default and a dynamic source of the method concept.
        var partLibTransferMSourceContentEnumPropertyDefinition = CreatePartLibTransferMSourceContentEnumPropertyDefinition(forest);
        var partLibTransferMSourceExternalVariablesEnumPropertyDefinition = CreatePartLibTransferMSourceExternalVariablesEnumPropertyDefinition(forest);
        // The eleven hot-spot definitions are not used individually: the loop over the three
        // hot-spot concepts adds every one of them to each concept, in an order that differs from
        // the order created here.
        IStringPropertyDefinition hotPointAttrCodeStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibHotPointAttrCodeId, partLibHotSpotsPropertiesDefinitions, "AttrCode", "@AttrCode_HotPoint");
        IDoublePropertyDefinition hotPointAttrValueDoublePropertyDefinition = forest.CreatePropDefDouble(Definitions.PartLibHotPointAttrValueId, partLibHotSpotsPropertiesDefinitions, "AttrValue", null, "@AttrValue_HotPoint");
        IStringPropertyDefinition hotPointHintStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibHotPointHintId, partLibHotSpotsPropertiesDefinitions, "Hint", "@Hint_HotPoint");
        IDoublePropertyDefinition hotPointKxDoublePropertyDefinition = forest.CreatePropDefDouble(Definitions.PartLibHotPointKxId, partLibHotSpotsPropertiesDefinitions, "kx", null, "@kx_HotPoint");
        IDoublePropertyDefinition hotPointKyDoublePropertyDefinition = forest.CreatePropDefDouble(Definitions.PartLibHotPointKyId, partLibHotSpotsPropertiesDefinitions, "ky", null, "@ky_HotPoint");
        IDoublePropertyDefinition hotPointKzDoublePropertyDefinition = forest.CreatePropDefDouble(Definitions.PartLibHotPointKzId, partLibHotSpotsPropertiesDefinitions, "kz", null, "@kz_HotPoint");
        IStringPropertyDefinition hotPointTitleStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.PartLibHotPointTitleId, partLibHotSpotsPropertiesDefinitions, "Title", "@Title_HotPoint");
        IBooleanPropertyDefinition hotPointVisibleBooleanPropertyDefinition = forest.CreatePropDefBoolean(Definitions.PartLibHotPointVisibleId, partLibHotSpotsPropertiesDefinitions, "Visible", "@Visible_HotPoint");
        IDoublePropertyDefinition hotPointXDoublePropertyDefinition = forest.CreatePropDefDouble(Definitions.PartLibHotPointXId, partLibHotSpotsPropertiesDefinitions, "X", null, "@X_HotPoint");
        IDoublePropertyDefinition hotPointYDoublePropertyDefinition = forest.CreatePropDefDouble(Definitions.PartLibHotPointYId, partLibHotSpotsPropertiesDefinitions, "Y", null, "@Y_HotPoint");
        IDoublePropertyDefinition hotPointZDoublePropertyDefinition = forest.CreatePropDefDouble(Definitions.PartLibHotPointZId, partLibHotSpotsPropertiesDefinitions, "Z", null, "@Z_HotPoint");

        // Besides the table column below, this definition backs the code concept and the
        // classifier concept.
        IStringPropertyDefinition codeStringPropertyDefinition = forest.CreateStringPropertyDefinition(Definitions.CodeId, commonPropDefs, "Код", "@Code");
        // The code definition becomes a column of the element-factory table made by CreateElementFactoryCodePropDefTable.
        // The table must exist before this call, which is why the code definition is created this
        // late, outside the component library block.
        CreatePropertySourceInTablePropertyDefinition(elementFactoryCodePropertyDefinitionTable, codeStringPropertyDefinition);
        // The three items get their ids and labels from DefinitionContainer constants. The
        // forbidden item is kept because it is the default of the applicability concept's source.
        IEnumPropertyDefinition applicabilityDefinition = forest.CreateEnumPropertyDefinition(Definitions.ApplicabilityId, commonPropDefs,
                "Применяемость", "@Applicability");
        var forbiddenApplicabilityItem = applicabilityDefinition.AddItem(DefinitionContainer.ForbiddenApplicabilityValueId,
                                         DefinitionContainer.ForbiddenApplicabilityStr);
        applicabilityDefinition.AddItem(DefinitionContainer.PartiallyAllowedApplicabilityValueId,
                                        DefinitionContainer.PartiallyAllowedApplicabilityStr);
        applicabilityDefinition.AddItem(DefinitionContainer.AllowedApplicabilityValueId,
                                        DefinitionContainer.AllowedApplicabilityStr);

        // Each definition in this node is attached to the manufacturer concept, and all seven are
        // marked dynamic there. The e-mail and phone definitions are also reused as columns of the
        // personal-data tables below.
        IPropDefGroup manufacturerAndSupplierPropDefs = commonPropDefs.CreatePropertyDefinitionCatalogNode(ManufacturerPropertiesId,
                "Производители и поставщики");
        IStringPropertyDefinition eMailDefinition = forest.CreateStringPropertyDefinition(Definitions.EmailId, manufacturerAndSupplierPropDefs, "E-mail", "@EMail");
        IStringPropertyDefinition webSiteDefinition = forest.CreateStringPropertyDefinition(Definitions.WebSiteId, manufacturerAndSupplierPropDefs,
                "Web-сайт", "@Website");
        IStringPropertyDefinition addressDefinition = forest.CreateStringPropertyDefinition(Definitions.AddressId, manufacturerAndSupplierPropDefs, "Адрес", "@Address");
        // The logo and full-name definitions are later cast to IAbleToHaveChangeableName to copy
        // their names onto the link-end sources of the product manufacturer/supplier concept.
        IImagePropertyDefinition logoDefinition = forest.CreatePropDefImage(Definitions.LogoId, manufacturerAndSupplierPropDefs, "Логотип", "@Logo");
        IStringPropertyDefinition fullOrgNameDefinition = forest.CreateStringPropertyDefinition(Definitions.FullOrgNameId, manufacturerAndSupplierPropDefs,
                "Полное наименование", "@FullOrgName");
        IStringPropertyDefinition phoneDefinition = forest.CreateStringPropertyDefinition(Definitions.PhoneId, manufacturerAndSupplierPropDefs, "Телефон",
                "@Phone");
        IStringPropertyDefinition faxDefinition = forest.CreateStringPropertyDefinition(Definitions.FaxId, manufacturerAndSupplierPropDefs, "Факс", "@Fax");

        // The five definitions of this node go to the integration concept (two) and the link-to-1C
        // concept (three), where every source is hidden.
        IPropDefGroup integrationPropDefs = commonPropDefs.CreatePropertyDefinitionCatalogNode(IntegrationPropertiesId, "Интеграция");
        IStringPropertyDefinition designationK3dDefinition = forest.CreateStringPropertyDefinition(Definitions.DesignationK3DId, integrationPropDefs,
                "Обозначение в КОМПАС-3D", "@Designation_k3d");
        IStringPropertyDefinition designationSwDefinition = forest.CreateStringPropertyDefinition(Definitions.DesignationSwId, integrationPropDefs,
                "Обозначение в SolidWorks", "@Designation_sw");
        IStringPropertyDefinition library1Definition = forest.CreateStringPropertyDefinition(Definitions.Library1CId, integrationPropDefs, "Библиотека 1С",
                "@Library1C");
        IStringPropertyDefinition code1сDefinition = forest.CreateStringPropertyDefinition(Definitions.Code1СId, integrationPropDefs, "Код в 1С",
                "@Code1C");
        IStringPropertyDefinition name1СDefinition = forest.CreateStringPropertyDefinition(Definitions.Name1СId, integrationPropDefs, "Наименование в 1С",
                "@Name1C");

        // Parameters and location are attached to the external objects concept as hidden and
        // dynamic, and are then set again on its sub-concept for this node's child.
        IPropDefGroup externalObjectPropDefs = commonPropDefs.CreatePropertyDefinitionCatalogNode(ExternalObjectPropertiesId, "Внешние объекты");
        IStringPropertyDefinition externalObjectsParams = forest.CreateStringPropertyDefinition(Definitions.ExternalObjectsParamsId, externalObjectPropDefs,
                "Параметры", "@ExternalParameters");
        IStringPropertyDefinition externalObjectsLocation = forest.CreateStringPropertyDefinition(Definitions.ExternalObjectsLocationId, externalObjectPropDefs,
                "ExternalLocation", "@ExternalLocation");

        IPropDefGroup loodsmanObjectPropDefs = externalObjectPropDefs.CreatePropertyDefinitionCatalogNode(LoodsmanPropertiesId, "ЛОЦМАН:PLM");
        IStringPropertyDefinition loodsmanObjectName = forest.CreateStringPropertyDefinition(Definitions.LoodsmanNameId, loodsmanObjectPropDefs, "Наименование объекта", "@LoodsmanName");
        ((IAbleToHaveDescription)loodsmanObjectName).Description = "Наименование объекта ЛОЦМАН:PLM";
        IStringPropertyDefinition loodsmanObject = forest.CreateStringPropertyDefinition(Definitions.LoodsmanObjectId, loodsmanObjectPropDefs, "Объект", "@LoodsmanObject");
        ((IAbleToHaveDescription)loodsmanObject).Description = "Объект ЛОЦМАН:PLM";
        IStringPropertyDefinition loodsmanObjectVersion = forest.CreateStringPropertyDefinition(Definitions.LoodsmanVersionId, loodsmanObjectPropDefs, "Версия", "@LoodsmanVersion");
        ((IAbleToHaveDescription)loodsmanObjectVersion).Description = "Версия объекта ЛОЦМАН:PLM";
        IStringPropertyDefinition loodsmanObjectType = forest.CreateStringPropertyDefinition(Definitions.LoodsmanTypeId, loodsmanObjectPropDefs, "Тип", "@LoodsmanType");
        ((IAbleToHaveDescription)loodsmanObjectType).Description = "Тип объекта ЛОЦМАН:PLM";
        // The numeric id is a double definition with a null measure entity. It becomes a unique,
        // hidden source of the sub-concept below.
        IDoublePropertyDefinition loodsmanObjectId = forest.CreatePropDefDouble(Definitions.LoodsmanNumericIDId, loodsmanObjectPropDefs, "IDLoodsman", null, "@LoodsmanNumericID");
        ((IAbleToHaveDescription)loodsmanObjectId).Description = "Идентификатор объекта ЛОЦМАН:PLM";
        // The table is created in the object node; its columns are added one per
        // CreatePropertySourceInTablePropertyDefinition call. The order of those calls is the
        // order in which the columns are added.
        var loodsmanScrPropDefTable = CreatePropertyLoodsmanScrPropDefTable(forest, loodsmanObjectPropDefs);
        CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, loodsmanDocKeyAttrStringPropertyDefinition);

        // The document-name definition is created here, after the table exists, and placed in the
        // viewpoint node rather than the object node. It becomes a table column only and is not
        // attached to the method concept.
        IStringPropertyDefinition loodsmanDocName = forest.CreateStringPropertyDefinition(Definitions.LoodsmanDocNameId, partLibViewpointPropertiesDefinitions, "Наименование документа ЛОЦМАН:PLM", "@LoodsmanDocName");
        CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, loodsmanDocName);
        CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, loodsmanDocTypeStringPropertyDefinition);
        CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, loodsmanDocVersionStringPropertyDefinition);
        var loodsmanDocGuidPropertySourceInTablePropertyDefinition = CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, loodsmanDocGuidStringPropertyDefinition);
        // The column for the document GUID is looked up from the value returned when it was added
        // and marked unique within the table.
        loodsmanScrPropDefTable.GetTablePropertyDefinitionColumn(loodsmanDocGuidPropertySourceInTablePropertyDefinition)
                              .SetIsUniqueInTableDirectly(true);
        var partLibPresentationTypePropertySourceInTablePropertyDefinition = CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, partLibPresentationTypeDefinition);
        // The new column defaults to the 3D item. The GUID passed here must be the same constant
        // used to create that item above, or the default will not match any item.
        SetDefaultValueForTablePropDefColumn(loodsmanScrPropDefTable, partLibPresentationTypePropertySourceInTablePropertyDefinition, partLibPresentationTypeDefinition, registry, Guid3DPresentationType);
        var partLibTransferMSourceExternalVariablesPropertySourceInTablePropertyDefinition = CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, partLibTransferMSourceExternalVariablesEnumPropertyDefinition);
        // The default is chosen by a GUID constant, so the enum item with that GUID has to exist
        // on the definition by the time this runs. That item is created in the helper called
        // above (CreatePartLibTransferMSourceExternalVariablesEnumPropertyDefinition).
        SetDefaultValueForTablePropDefColumn(loodsmanScrPropDefTable, partLibTransferMSourceExternalVariablesPropertySourceInTablePropertyDefinition, partLibTransferMSourceExternalVariablesEnumPropertyDefinition, registry, GuidYesTransferMSourceExternalVariables);
        var partLibTransferMSourceContentPropertySourceInTablePropertyDefinition = CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, partLibTransferMSourceContentEnumPropertyDefinition);
        // This works the same way as the column above, for the content-transfer enum created above.
        SetDefaultValueForTablePropDefColumn(loodsmanScrPropDefTable, partLibTransferMSourceContentPropertySourceInTablePropertyDefinition, partLibTransferMSourceContentEnumPropertyDefinition, registry, GuidYesTransferMSourceContent);
        CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, partLibDefaultViewDefinition);
        // The column is found through the returned value and cast to IPropertyValueOwner so that a
        // value can be assigned to the column itself. The value is false, wrapped in a
        // BooleanPropertyValueProxy built with the common model registry; the second argument is
        // passed as null.
        var partLibCutIntoSectionsPropertySourceInTablePropertyDefinition = CreatePropertySourceInTablePropertyDefinition(loodsmanScrPropDefTable, partLibCutIntoSectionsDefinition);
        var partLibCutIntoSectionsColumn = loodsmanScrPropDefTable.GetTablePropertyDefinitionColumn(
                                               partLibCutIntoSectionsPropertySourceInTablePropertyDefinition);
        ((IPropertyValueOwner)partLibCutIntoSectionsColumn).AssignPropertyValue(partLibCutIntoSectionsDefinition, null, new BooleanPropertyValueProxy(false,
                registry.CommonModelRegistry));

        // Personal data definitions. The enum items here are created through
        // CreateEnumPropertyDefinitionItem with only a label, so their ids come from that creator,
        // not from literals.
        IPropDefGroup personalPropertiesDefinitions = commonPropDefs.CreatePropertyDefinitionCatalogNode(PersonalPropertiesId, "Персональные данные");
        forest.CreateStringPropertyDefinition(Definitions.PermanentRegistrationAddressId, personalPropertiesDefinitions, "Адрес постоянной регистрации", "@PermanentRegistrationAddress");
        forest.CreateStringPropertyDefinition(Definitions.ActualResidenceAddressId, personalPropertiesDefinitions, "Адрес фактического проживания", "@ActualResidenceAddress");
        IEnumPropertyDefinition emailTypePropDef = forest.CreateEnumPropertyDefinition(Definitions.EmailTypeId, personalPropertiesDefinitions, "Электронная почта", "@EmailType");
        forest.CreateEnumPropertyDefinitionItem(emailTypePropDef, "Рабочая");
        forest.CreateEnumPropertyDefinitionItem(emailTypePropDef, "Личная");
        // Table definitions are cast to IContract so that columns can be added as property sources
        // with persistent storage. Both columns of this table are mandatory; the e-mail column
        // reuses the definition from the manufacturer node.
        IContract emailAddressProp = (IContract)forest.CreatePropDefTable(Definitions.EmailAddressId, personalPropertiesDefinitions, "Адрес электронной почты", "@EmailAddress");
        IPropertySource emailAddressPropEmailType = emailAddressProp.CreatePropertySource(emailTypePropDef, CoreObjectStorageType.Persistent);
        emailAddressProp.GetContractPropertySource(emailAddressPropEmailType).IsMandatory = true;
        IPropertySource emailAddressPropEmail = emailAddressProp.CreatePropertySource(eMailDefinition, CoreObjectStorageType.Persistent);
        emailAddressProp.GetContractPropertySource(emailAddressPropEmail).IsMandatory = true;
        forest.CreateStringPropertyDefinition(Definitions.DriverLicenseId, personalPropertiesDefinitions, "Водительское удостоверение", "@DriverLicense");
        forest.CreateStringPropertyDefinition(Definitions.CitizenshipId, personalPropertiesDefinitions, "Гражданство", "@Citizenship");
        IDateTimePropertyDefinition issueDatePropDef = forest.CreateDateTimePropertyDefinition(Definitions.IssueDateId, personalPropertiesDefinitions, "Дата выдачи", "@IssueDate");
        forest.CreateDateTimePropertyDefinition(Definitions.PermanentRegistrationDateId, personalPropertiesDefinitions, "Дата постоянной регистрации", "@PermanentRegistrationDate");
        forest.CreateDateTimePropertyDefinition(Definitions.BirthDateId, personalPropertiesDefinitions, "Дата рождения", "@BirthDate");
        IDateTimePropertyDefinition validFromPropDef = forest.CreateDateTimePropertyDefinition(Definitions.ValidFromId, personalPropertiesDefinitions, "Действует с", "@ValidFrom");
        IEnumPropertyDefinition identityDocTypePropDef = forest.CreateEnumPropertyDefinition(Definitions.IdentityDocumentTypeId, personalPropertiesDefinitions, "Документ", "@IdentityDocumentType");
        forest.CreateEnumPropertyDefinitionItem(identityDocTypePropDef, "Паспорт гражданина");
        forest.CreateEnumPropertyDefinitionItem(identityDocTypePropDef, "Свидетельство о рождении");
        forest.CreateEnumPropertyDefinitionItem(identityDocTypePropDef, "Военный билет");
        forest.CreateEnumPropertyDefinitionItem(identityDocTypePropDef, "Удостоверение личности военнослужащего");
        forest.CreateEnumPropertyDefinitionItem(identityDocTypePropDef, "Заграничный паспорт");
        forest.CreateEnumPropertyDefinitionItem(identityDocTypePropDef, "Паспорт моряка");
        forest.CreateStringPropertyDefinition(Definitions.PersonNameId, personalPropertiesDefinitions, "Имя", "@PersonName");
        forest.CreateStringPropertyDefinition(Definitions.InnSeriesNumberId, personalPropertiesDefinitions, "ИНН", "@InnSeriesNumber");
        IStringPropertyDefinition whomIssuedPropDef = forest.CreateStringPropertyDefinition(Definitions.WhomIssuedId, personalPropertiesDefinitions, "Кем выдан", "@WhomIssued");
        IStringPropertyDefinition subdivisionCodePropDef = forest.CreateStringPropertyDefinition(Definitions.SubdivisionCodeId, personalPropertiesDefinitions, "Код подразделения", "@SubdivisionCode");
        IEnumPropertyDefinition contactTypePropDef = forest.CreateEnumPropertyDefinition(Definitions.ContactTypeId, personalPropertiesDefinitions, "Контакт", "@ContactType");
        forest.CreateEnumPropertyDefinitionItem(contactTypePropDef, "Мобильный");
        forest.CreateEnumPropertyDefinitionItem(contactTypePropDef, "Рабочий");
        forest.CreateEnumPropertyDefinitionItem(contactTypePropDef, "Домашний");
        forest.CreateStringPropertyDefinition(Definitions.BirthPlaceId, personalPropertiesDefinitions, "Место рождения", "@BirthPlace");
        IEnumPropertyDefinition educationPropDef = forest.CreateEnumPropertyDefinition(Definitions.EducationId, personalPropertiesDefinitions, "Образование", "@Education");
        forest.CreateEnumPropertyDefinitionItem(educationPropDef, "Высшее");
        forest.CreateEnumPropertyDefinitionItem(educationPropDef, "Основное общее");
        forest.CreateEnumPropertyDefinitionItem(educationPropDef, "Среднее общее");
        forest.CreateEnumPropertyDefinitionItem(educationPropDef, "Среднее профессиональное");
        forest.CreateStringPropertyDefinition(Definitions.PatronymicNameId, personalPropertiesDefinitions, "Отчество", "@PatronymicName");
        IEnumPropertyDefinition sexPropDef = forest.CreateEnumPropertyDefinition(Definitions.SexId, personalPropertiesDefinitions, "Пол", "@Sex");
        forest.CreateEnumPropertyDefinitionItem(sexPropDef, "Женский");
        forest.CreateEnumPropertyDefinitionItem(sexPropDef, "Мужской");
        forest.CreateStringPropertyDefinition(Definitions.MedicalInsurancePolicyId, personalPropertiesDefinitions, "Полис ОМС", "@MedicalInsurancePolicy");
        IEnumPropertyDefinition civilStatusPropDef = forest.CreateEnumPropertyDefinition(Definitions.CivilStatusId, personalPropertiesDefinitions, "Семейное положение", "@CivilStatus");
        forest.CreateEnumPropertyDefinitionItem(civilStatusPropDef, "Холост/не замужем");
        forest.CreateEnumPropertyDefinitionItem(civilStatusPropDef, "Женат/замужем");
        IStringPropertyDefinition seriesNumberPropDef = forest.CreateStringPropertyDefinition(Definitions.SeriesNumberId, personalPropertiesDefinitions, "Серия и номер", "@SeriesNumber");
        forest.CreateStringPropertyDefinition(Definitions.SnilsId, personalPropertiesDefinitions, "СНИЛС", "@Snils");
        IDateTimePropertyDefinition validityPropDef = forest.CreateDateTimePropertyDefinition(Definitions.ValidityId, personalPropertiesDefinitions, "Срок действия", "@Validity");
        forest.CreateStringPropertyDefinition(Definitions.ScientificDegreeRankId, personalPropertiesDefinitions, "Ученая степень, звание", "@ScientificDegreeRank");
        IStringPropertyDefinition fullNamePropDef = forest.CreateStringPropertyDefinition(Definitions.FullNameId, personalPropertiesDefinitions, "Ф.И.О.", "@FullName");
        forest.CreateStringPropertyDefinition(Definitions.SurnameId, personalPropertiesDefinitions, "Фамилия", "@Surname");
        forest.CreatePropDefImage(Definitions.PhotoId, personalPropertiesDefinitions, "Фото", "@Photo");
        // Series-number, issue date and document type are mandatory. The issuer, subdivision code
        // and validity columns are marked dynamic instead, and none of the six is both.
        IContract identityDocument = (IContract)forest.CreatePropDefTable(Definitions.IdentityDocumentId, personalPropertiesDefinitions, "Документ, удостоверяющий личность", "@IdentityDocument");
        IPropertySource identityDocumentDocType = identityDocument.CreatePropertySource(identityDocTypePropDef, CoreObjectStorageType.Persistent);
        identityDocument.GetContractPropertySource(identityDocumentDocType).IsMandatory = true;
        IPropertySource identityDocumentSeriesNumber = identityDocument.CreatePropertySource(seriesNumberPropDef, CoreObjectStorageType.Persistent);
        identityDocument.GetContractPropertySource(identityDocumentSeriesNumber).IsMandatory = true;
        IPropertySource identityDocumentWhomIssued = identityDocument.CreatePropertySource(whomIssuedPropDef, CoreObjectStorageType.Persistent);
        identityDocument.GetContractPropertySource(identityDocumentWhomIssued).IsDynamic = true;
        IPropertySource identityDocumentIssueDate = identityDocument.CreatePropertySource(issueDatePropDef, CoreObjectStorageType.Persistent);
        identityDocument.GetContractPropertySource(identityDocumentIssueDate).IsMandatory = true;
        IPropertySource identityDocumentSubdivisionCode = identityDocument.CreatePropertySource(subdivisionCodePropDef, CoreObjectStorageType.Persistent);
        identityDocument.GetContractPropertySource(identityDocumentSubdivisionCode).IsDynamic = true;
        IPropertySource identityDocumentValidity = identityDocument.CreatePropertySource(validityPropDef, CoreObjectStorageType.Persistent);
        identityDocument.GetContractPropertySource(identityDocumentValidity).IsDynamic = true;
        // Both columns of the name-change table, the full name and the date it is valid from, are
        // mandatory.
        IContract informationChangingNameProp = (IContract)forest.CreatePropDefTable(Definitions.InformationChangingNameId, personalPropertiesDefinitions, "Сведения об изменении Ф.И.О", "@InformationChangingName");
        IPropertySource informationChangingNamePropFullName = informationChangingNameProp.CreatePropertySource(fullNamePropDef, CoreObjectStorageType.Persistent);
        informationChangingNameProp.GetContractPropertySource(informationChangingNamePropFullName).IsMandatory = true;
        IPropertySource informationChangingNamePropValidFrom = informationChangingNameProp.CreatePropertySource(validFromPropDef, CoreObjectStorageType.Persistent);
        informationChangingNameProp.GetContractPropertySource(informationChangingNamePropValidFrom).IsMandatory = true;
        // The phone table pairs the contact-type enum with the phone definition from the
        // manufacturer node; both columns are mandatory.
        IContract contactPhoneProp = (IContract)forest.CreatePropDefTable(Definitions.ContactPhoneId, personalPropertiesDefinitions, "Телефон", "@ContactPhone");
        IPropertySource contactPhonePropContactType = contactPhoneProp.CreatePropertySource(contactTypePropDef, CoreObjectStorageType.Persistent);
        contactPhoneProp.GetContractPropertySource(contactPhonePropContactType).IsMandatory = true;
        IPropertySource contactPhonePropPhone = contactPhoneProp.CreatePropertySource(phoneDefinition, CoreObjectStorageType.Persistent);
        contactPhoneProp.GetContractPropertySource(contactPhonePropPhone).IsMandatory = true;

        // The compatibility node holds one double definition, which uses the registry's
        // dimensionless measure entity.
        IPropDefGroup compabilityPropertiesDefinitions = commonPropDefs.CreatePropertyDefinitionCatalogNode(CompabilityPropertiesId, "Свойства совместимости");
        forest.CreatePropDefDouble(Definitions.ParameterId, compabilityPropertiesDefinitions, "Параметр", registry.MeasurementsModelRegistry.DimensionlessMeasureEntity, "@Parameter");

        // Five measure entities fetched by code strings. Each is used only by definitions in the
        // product description group below, chosen by variable.
        IMeasureEntity lengthMeasureEntity = registry.MeasurementsModelRegistry.GetMeasureEntityByCode("V6CDB8F46D23C4E5CB16863CC70079F1C");
        IMeasureEntity timeMeasureEntity = registry.MeasurementsModelRegistry.GetMeasureEntityByCode("VE37270EADF8643DC83D9E244BF1D21F1");
        IMeasureEntity ratio = registry.MeasurementsModelRegistry.GetMeasureEntityByCode("VCCD963D3E2D64734995C7FF06765E505");
        IMeasureEntity volumeMeasureEntity = registry.MeasurementsModelRegistry.GetMeasureEntityByCode("V1271517A720C4D26BFEFC2C49BCEB05F");
        IMeasureEntity temperature = registry.MeasurementsModelRegistry.GetMeasureEntityByCode("VF4302E22DD644491A2263755F087146F");
        // Price uses the same dimensionless entity as the compatibility parameter rather than an
        // entity looked up by code.
        IMeasureEntity priceMeasureEntity = registry.MeasurementsModelRegistry.DimensionlessMeasureEntity;

        IPropDefGroup productDescriptionPropDefs = commonPropDefs.CreatePropertyDefinitionCatalogNode(ProductDescriptionPropertiesId, "Описание продукции");
        forest.CreateStringPropertyDefinition(Definitions.EuropeanArticleNumberId, productDescriptionPropDefs, "EAN", "@EuropeanArticleNumber");
        forest.CreateStringPropertyDefinition(Definitions.ArticleNumberId, productDescriptionPropDefs, "Артикул", "@ArticleNumber");
        forest.CreatePropDefDouble(Definitions.HeightId, productDescriptionPropDefs, "Высота", lengthMeasureEntity, "@Height");
        forest.CreatePropDefDouble(Definitions.PackingHeightId, productDescriptionPropDefs, "Высота упаковки", lengthMeasureEntity, "@PackingHeight");
        forest.CreatePropDefDouble(Definitions.GuaranteePeriodId, productDescriptionPropDefs, "Гарантийный срок", timeMeasureEntity, "@GuaranteePeriod");
        forest.CreatePropDefDouble(Definitions.DepthId, productDescriptionPropDefs, "Глубина", lengthMeasureEntity, "@Depth");
        forest.CreateDateTimePropertyDefinition(Definitions.ProductionDateId, productDescriptionPropDefs, "Дата изготовления", "@ProductionDate");
        forest.CreatePropDefDouble(Definitions.LengthId, productDescriptionPropDefs, "Длина", lengthMeasureEntity, "@Length");
        forest.CreatePropDefDouble(Definitions.PackageLengthId, productDescriptionPropDefs, "Длина упаковки", lengthMeasureEntity, "@PackageLength");
        forest.CreateStringPropertyDefinition(Definitions.ManufacturerCodeId, productDescriptionPropDefs, "Код производителя", "@ManufacturerCode");
        forest.CreateStringPropertyDefinition(Definitions.CompleteSetId, productDescriptionPropDefs, "Комплектация", "@CompleteSet");
        forest.CreatePropDefDouble(Definitions.GrossMassId, productDescriptionPropDefs, "Масса брутто", massMeasureEntity, "@GrossMass");
        forest.CreatePropDefDouble(Definitions.NetMassId, productDescriptionPropDefs, "Масса нетто", massMeasureEntity, "@NetMass");
        forest.CreateStringPropertyDefinition(Definitions.ModelNameId, productDescriptionPropDefs, "Модель", "@ModelName");
        forest.CreatePropDefDouble(Definitions.ValueAddedTaxId, productDescriptionPropDefs, "НДС", ratio, "@ValueAddedTax");
        forest.CreatePropDefDouble(Definitions.VolumeId, productDescriptionPropDefs, "Объем", volumeMeasureEntity, "@Volume");
        forest.CreateStringPropertyDefinition(Definitions.ManufacturerId, productDescriptionPropDefs, "Производитель", "@Manufacturer");
        forest.CreateStringPropertyDefinition(Definitions.SeriesId, productDescriptionPropDefs, "Серия", "@Series");
        forest.CreateDateTimePropertyDefinition(Definitions.ExpirationDateId, productDescriptionPropDefs, "Срок годности", "@ExpirationDate");
        forest.CreatePropDefDouble(Definitions.ServiceLifeId, productDescriptionPropDefs, "Срок службы", timeMeasureEntity, "@ServiceLife");
        forest.CreateStringPropertyDefinition(Definitions.CountryManufacturerId, productDescriptionPropDefs, "Страна-производитель", "@CountryManufacturer");
        forest.CreatePropDefDouble(Definitions.StorageTemperatureId, productDescriptionPropDefs, "Температура хранения", temperature, "@StorageTemperature");
        // The colour items are added by label only, through AddItem without a GUID, and no item is
        // kept or used as a default.
        var colourEnumDefinition = forest.CreateEnumPropertyDefinition(Definitions.ColourId, productDescriptionPropDefs, "Цвет", "@Colour");
        colourEnumDefinition.AddItem("Бежевый");
        colourEnumDefinition.AddItem("Белый");
        colourEnumDefinition.AddItem("Голубой");
        colourEnumDefinition.AddItem("Желтый");
        colourEnumDefinition.AddItem("Зеленый");
        colourEnumDefinition.AddItem("Коричневый");
        colourEnumDefinition.AddItem("Красный");
        colourEnumDefinition.AddItem("Оранжевый");
        colourEnumDefinition.AddItem("Розовый");
        colourEnumDefinition.AddItem("Синий");
        colourEnumDefinition.AddItem("Серый");
        colourEnumDefinition.AddItem("Черный");
        colourEnumDefinition.AddItem("Фиолетовый");
        forest.CreatePropDefDouble(Definitions.PriceId, productDescriptionPropDefs, "Цена", priceMeasureEntity, "@Price");
        forest.CreatePropDefDouble(Definitions.WidthId, productDescriptionPropDefs, "Ширина", lengthMeasureEntity, "@Width");
        forest.CreatePropDefDouble(Definitions.PackingWidthId, productDescriptionPropDefs, "Ширина упаковки", lengthMeasureEntity, "@PackingWidth");
        forest.CreatePropDefImage(Definitions.BarcodeId, productDescriptionPropDefs, "Штрихкод", "@Barcode");
        forest.CreateStringPropertyDefinition(Definitions.DistributorId, productDescriptionPropDefs, "Поставщик", "@Distributor");

        #endregion

        #region ConceptForest

        // The concept region relies on every definition and enum item above. Sources are created
        // on a concept cast to IContract, then fetched back as IContractPropertySource to set
        // flags such as IsDynamic, IsHidden, IsMandatory or IsUnique.
        IConceptsPackageRegistry conceptForest = registry.ConceptsPackageRegistry;

        // A top-level concept marked hidden; no property sources are added to it in this method.
        var commonPropsConcept = conceptForest.CreateConcept(Concepts.OwnId, "Собственные свойства", "@Own");
        commonPropsConcept.IsHidden = true;
        // Five sub-concepts are created under this concept: document, file, classification item,
        // classification group and viewpoint. Its name and description sources must exist before
        // those sub-concepts are queried.
        var nameAndDescriptionConcept = conceptForest.CreateConcept(Concepts.NameAndDescriptionId, "Наименование и описание", "@NameAndDescription");
        ((IContract)nameAndDescriptionConcept).CreatePropertySource(nameDefinition);
        ((IContract)nameAndDescriptionConcept).CreatePropertySource(descriptionDefinition);

        var documentConcept = nameAndDescriptionConcept.CreateSubConcept(Concepts.DocumentId, "Документ", "@Document");
        // The document concept creates no name source of its own, so this lookup finds the one
        // from the super concept; Enumerable.First throws InvalidOperationException if the
        // sequence is empty. The same lookup repeats for the classification and viewpoint
        // sub-concepts.
        var nameConceptPropertySource = ((IContractPropertySource)documentConcept.GetConceptPropertySources(nameDefinition).First());
        nameConceptPropertySource.IsIndexable = true;

        // The final argument is false here and true for the viewpoint concept (further down). That is
        // the only difference between those calls.
        AddUniqueIdConceptPropertySource(documentConcept, forest, false);

        // The document-type source is mandatory on this concept only; its single enum item is
        // created in the document node above.
        var documentConceptModelType = ((IContract)documentConcept).CreatePropertySource(documentModelType);
        var documentConceptModelTypeConceptPropertySource = (IContractPropertySource)documentConcept.GetConceptPropertySource(documentConceptModelType);
        documentConceptModelTypeConceptPropertySource.IsMandatory = true;

        // The four audit helpers run on several concepts with different sets and orders: document
        // and classification item get all four, classification group gets creation date, creator
        // and last-change date, and viewpoint gets only last-change date.
        AddDateOfLastConceptPropertySource(documentConcept, forest);
        AddEditorConceptPropertySource(documentConcept, forest);
        AddDateOfCreationConceptPropertySource(documentConcept, forest);
        AddCreatorConceptPropertySource(documentConcept, forest);
        ((IContract)documentConcept).CreatePropertySource(designationDefinition);
        SetDescriptionDynamic(documentConcept, forest);

        // Takes only the registry and runs after the document concept exists, so anything it adds
        // to that concept finds it already created.
        CreateAndAddNewDocumentConceptProperties(registry);
        // The file concept attaches both date definitions and the size definition with no flags
        // set, then makes its description dynamic.
        var fileConcept = nameAndDescriptionConcept.CreateSubConcept(Concepts.FileId, "Файл", "@File");
        ((IContract)fileConcept).CreatePropertySource(modifiedDateDefinition);
        ((IContract)fileConcept).CreatePropertySource(createDateDefinition);
        ((IContract)fileConcept).CreatePropertySource(sizeDef);

        SetDescriptionDynamic(fileConcept, forest);

        var classificationItemConcept = nameAndDescriptionConcept.CreateSubConcept(Concepts.ClassificationItemId, "Элемент классификации",
                                        "@ClassificationItem");
        // conceptFirst is the classification item's name source, marked indexable and used in
        // model families by default. It is reused as the shown property of the three
        // specification-template link sources near the end.
        var conceptFirst = classificationItemConcept.GetConceptPropertySources(nameDefinition).First();
        ((IContractPropertySource)conceptFirst).IsUsedInModelFamiliesDefault = true;
        ((IContractPropertySource)conceptFirst).IsIndexable = true;
        AddUniqueIdConceptPropertySource(classificationItemConcept, forest, false);
        SetDescriptionDynamic(classificationItemConcept, forest);
        AddDateOfLastConceptPropertySource(classificationItemConcept, forest);
        AddEditorConceptPropertySource(classificationItemConcept, forest);
        AddDateOfCreationConceptPropertySource(classificationItemConcept, forest);
        AddCreatorConceptPropertySource(classificationItemConcept, forest);

        // The classification group only marks its inherited name source indexable; unlike the
        // classification item it is not set for model families, and it gets no unique-id source.
        var classificationGroupConcept = nameAndDescriptionConcept.CreateSubConcept(Concepts.ClassificationGroupId, "Группа классификации", "@ClassificationGroup");
        ((IContractPropertySource)classificationGroupConcept.GetConceptPropertySources(nameDefinition).First()).IsIndexable = true;
        SetDescriptionDynamic(classificationGroupConcept, forest);
        AddDateOfCreationConceptPropertySource(classificationGroupConcept, forest);
        AddCreatorConceptPropertySource(classificationGroupConcept, forest);
        AddDateOfLastConceptPropertySource(classificationGroupConcept, forest);

        var codeConcept = conceptForest.CreateConcept(Concepts.CodeId, "Код", "@Code");
        ((IContract)codeConcept).CreatePropertySource(codeStringPropertyDefinition);
        // Applicability defaults to the forbidden item, and IsDefaultIfEmpty makes that default
        // apply when the value is empty.
        var applicabilityConcept = conceptForest.CreateConcept(Concepts.ApplicabilityId, "Применяемость", "@Applicability");
        var applicabilityConceptApplicability = ((IContract)applicabilityConcept).CreatePropertySource(applicabilityDefinition);
        IContractPropertySource applicabilityConceptApplicabilityConceptPropertySource =
            (IContractPropertySource)applicabilityConcept.GetConceptPropertySource(applicabilityConceptApplicability);
        SetDefaultEnumItem(applicabilityConceptApplicabilityConceptPropertySource, forbiddenApplicabilityItem, registry);
        applicabilityConceptApplicabilityConceptPropertySource.IsDefaultIfEmpty = true;

        var viewPointConcept = nameAndDescriptionConcept.CreateSubConcept(Concepts.ViewpointId, "Представление", "@Viewpoint");
        ((IContractPropertySource)viewPointConcept.GetConceptPropertySources(nameDefinition).First()).IsUsedInModelFamiliesDefault = true;
        AddUniqueIdConceptPropertySource(viewPointConcept, forest, true);
        SetDescriptionDynamic(viewPointConcept, forest);
        AddDateOfLastConceptPropertySource(viewPointConcept, forest);

        // Materials and sortament exemplars are top-level concepts with the same single source and
        // the same Materials default. Both are scoped as specification objects and as material
        // link ends below.
        var materialConcept = conceptForest.CreateConcept(Concepts.MaterialsId, "Материалы", "@Materials");
        var materialTypePropSource = ((IContract)materialConcept).CreatePropertySource(partLibSpcSectionNameItemDefinition);
        var materialTypePropSourceConceptPropertySource = (IContractPropertySource)materialConcept.GetConceptPropertySource(materialTypePropSource);
        SetDefaultEnumItem(materialTypePropSourceConceptPropertySource, partLibSpcSectionNameMaterialsItemDefinition, registry);
        materialTypePropSourceConceptPropertySource.IsDefaultIfEmpty = true;

        var sortamentExConcept = conceptForest.CreateConcept(Concepts.SortamentExemplarsId, "Экземпляры сортаментов", "@SortamentEx");
        var sortamentTypePropSource = ((IContract)sortamentExConcept).CreatePropertySource(partLibSpcSectionNameItemDefinition);
        var sortamentTypePropSourceConceptPropertySource = (IContractPropertySource)sortamentExConcept.GetConceptPropertySource(sortamentTypePropSource);
        SetDefaultEnumItem(sortamentTypePropSourceConceptPropertySource, partLibSpcSectionNameMaterialsItemDefinition, registry);
        sortamentTypePropSourceConceptPropertySource.IsDefaultIfEmpty = true;

        // The classifier concept is cast to IContract at once, since the variable is only used to
        // add its name and code sources.
        var classifierConcept = (IContract)conceptForest.CreateConcept(Concepts.ClassifierId, "Классификатор", "@Classifier");
        classifierConcept.CreatePropertySource(nameDefinition);
        classifierConcept.CreatePropertySource(codeStringPropertyDefinition);

        var quantityConcept = conceptForest.CreateConcept(Concepts.QuantityId, "Количество", "@Quantity");
        ((IContract)quantityConcept).CreatePropertySource(quantityDefinition);

        // The component library root. Its sub-concepts are created in sequence below, and several
        // of them get no property sources in this method.
        var partLibConcept = conceptForest.CreateConcept(Concepts.PartLibId, "Компоненты", "@PartLib");

        // The location source is dynamic, hidden and unique. The following helper then adds a
        // source based on the shared element-factory table to the same concept.
        var partLibComponentLibConcept = partLibConcept.CreateSubConcept(Concepts.PartLibComponentLibId, "Библиотека компонентов", "@OldPARTLibID");
        var partLibComponentLibConceptPartLibLocation = ((IContract)partLibComponentLibConcept).CreatePropertySource(partLibLocationDefinition);
        var partLibComponentLibConceptPartLibLocationConceptPropertySource =
            (IContractPropertySource)partLibComponentLibConcept.GetConceptPropertySource(partLibComponentLibConceptPartLibLocation);
        partLibComponentLibConceptPartLibLocationConceptPropertySource.IsDynamic = true;
        partLibComponentLibConceptPartLibLocationConceptPropertySource.IsHidden = true;
        partLibComponentLibConceptPartLibLocationConceptPropertySource.IsUnique = true;
        CreateElementFactoryCodePropertySourceInPartLibComponentLibConcept(partLibComponentLibConcept, elementFactoryCodePropertyDefinitionTable);

        CreateDynamicValueElementFactoryTableRowConcept(partLibConcept, symbolicDimensionTypeStringPropertyDefinition, designationK3dStringPropertyDefinition);

        var standardPartClassesConcept = partLibConcept.CreateSubConcept(Concepts.StandardPartClassesId, "Классы компонентов", "@StandardPartClasses");

        // The component concept holds the part and constructive element sub-concepts and is the
        // scope of both ends of the consists-of link and of the part end of the material link.
        var partLibComponentConcept = partLibConcept.CreateSubConcept(Concepts.PartLibComponentId, "Компонент", "@PartLibComponent");

        // Every source added to the part concept in this block except designation is marked
        // dynamic. Designation is only set to be used in model families by default.
        var partLibPartConcept = partLibComponentConcept.CreateSubConcept(Concepts.PartLibPartId, "Изделие", "@PartLibPart");
        var partLibPartConceptDesignation = ((IContract)partLibPartConcept).CreatePropertySource(designationDefinition);
        var partLibPartConceptDesignationConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptDesignation);
        partLibPartConceptDesignationConceptPropertySource.IsUsedInModelFamiliesDefault = true;
        var partLibPartConceptDesignationKd = ((IContract)partLibPartConcept).CreatePropertySource(designationKdDefinition);
        var partLibPartConceptDesignationKdConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptDesignationKd);
        partLibPartConceptDesignationKdConceptPropertySource.IsDynamic = true;
        var partLibPartConceptProductType = ((IContract)partLibPartConcept).CreatePropertySource(partLibSpcSectionNameItemDefinition);
        var partLibPartConceptProductTypeConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptProductType);
        partLibPartConceptProductTypeConceptPropertySource.IsDefaultIfEmpty = false;
        partLibPartConceptProductTypeConceptPropertySource.IsDynamic = true;
        var partLibPartConceptProductClass = ((IContract)partLibPartConcept).CreatePropertySource(partLibProductClassDefinition);
        var partLibPartConceptProductClassConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptProductClass);
        partLibPartConceptProductClassConceptPropertySource.IsDynamic = true;
        var partLibPartConceptProductGroup = ((IContract)partLibPartConcept).CreatePropertySource(partLibProductGroupDefinition);
        var partLibPartConceptProductGroupConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptProductGroup);
        partLibPartConceptProductGroupConceptPropertySource.IsDynamic = true;
        var partLibPartConceptDocDesignation = ((IContract)partLibPartConcept).CreatePropertySource(partLibDocDesignationDefinition);
        var partLibPartConceptDocDesignationConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptDocDesignation);
        partLibPartConceptDocDesignationConceptPropertySource.IsDynamic = true;
        var partLibPartConceptDimensionTypeStringPropertyDefinition =
            ((IContract)partLibPartConcept).CreatePropertySource(partLibDimensionTypedDefinition);
        var partLibPartConceptDimensionTypeStringPropertyDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptDimensionTypeStringPropertyDefinition);
        partLibPartConceptDimensionTypeStringPropertyDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptOkpCodeDefinition = ((IContract)partLibPartConcept).CreatePropertySource(okpCodeDefinition);
        var partLibPartConceptOkpCodeDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptOkpCodeDefinition);
        partLibPartConceptOkpCodeDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptOkpd2CodeDefinition = ((IContract)partLibPartConcept).CreatePropertySource(okpd2CodeDefinition);
        var partLibPartConceptOkpd2CodeDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptOkpd2CodeDefinition);
        partLibPartConceptOkpd2CodeDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptPicturePropertySource = ((IContract)partLibPartConcept).CreatePropertySource(pictureDefinition);
        var partLibPartConceptPicturePropertyDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptPicturePropertySource);
        // Only the first picture source is also marked special; the second and third are dynamic
        // only.
        partLibPartConceptPicturePropertyDefinitionConceptPropertySource.IsSpecial = true;
        partLibPartConceptPicturePropertyDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptPicture2PropertySource = ((IContract)partLibPartConcept).CreatePropertySource(picture2Definition);
        var partLibPartConceptPicture2PropertyDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptPicture2PropertySource);
        partLibPartConceptPicture2PropertyDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptPicture3PropertySource = ((IContract)partLibPartConcept).CreatePropertySource(picture3Definition);
        var partLibPartConceptPicture3PropertyDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptPicture3PropertySource);
        partLibPartConceptPicture3PropertyDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptProductNameInOrderDefinition = ((IContract)partLibPartConcept).CreatePropertySource(productNameDefinition);
        var partLibPartConceptProductNameInOrderDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptProductNameInOrderDefinition);
        partLibPartConceptProductNameInOrderDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptDeliveryDocumentTypeDefinition = ((IContract)partLibPartConcept).CreatePropertySource(deliveryDocumentTypeDef);
        var partLibPartConceptDeliveryDocumentTypeDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptDeliveryDocumentTypeDefinition);
        partLibPartConceptDeliveryDocumentTypeDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptOriginPlaceDefinition = ((IContract)partLibPartConcept).CreatePropertySource(originPlaceDef);
        var partLibPartConceptOriginPlaceDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptOriginPlaceDefinition);
        partLibPartConceptOriginPlaceDefinitionConceptPropertySource.IsDynamic = true;
        var partLibPartConceptSpcObjectCreationMode = ((IContract)partLibPartConcept).CreatePropertySource(partLibSpcObjectCreationModeEnumPropertyDefinition);
        var partLibPartConceptSpcObjectCreationModeConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(partLibPartConceptSpcObjectCreationMode);
        partLibPartConceptSpcObjectCreationModeConceptPropertySource.IsDynamic = true;

        var partLibElement = partLibComponentConcept.CreateSubConcept(Concepts.PartLibElementId, "Конструктивный элемент", "@PartLibKTE");
        ((IContract)partLibElement).CreatePropertySource(designationDefinition);

        var partLibMass = partLibConcept.CreateSubConcept(Concepts.PartLibMassId, "Масса", "@MCC");
        ((IContract)partLibMass).CreatePropertySource(partLibMassDefinition);

        var partLibMaterial = partLibConcept.CreateSubConcept(Concepts.PartLibMaterialId, "Материал", "@StandardMaterial");

        // The presentation type source is mandatory with the 3D item as default. Of the later
        // sources, URL and method body get no flags, the instrument gets only a default, and every
        // other source is marked dynamic.
        var partLibMethodConcept = partLibConcept.CreateSubConcept(Concepts.PartLibMethodId, "Метод", "@Method");
        var partLibMethodPartLibPresentationType = ((IContract)partLibMethodConcept).CreatePropertySource(partLibPresentationTypeDefinition);
        var partLibMethodPartLibPresentationTypeConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodPartLibPresentationType);
        partLibMethodPartLibPresentationTypeConceptPropertySource.IsMandatory = true;
        SetDefaultEnumItem(partLibMethodPartLibPresentationTypeConceptPropertySource, threeDPresentationType, registry);

        ((IContract)partLibMethodConcept).CreatePropertySource(partLibUrlDefinition);
        ((IContract)partLibMethodConcept).CreatePropertySource(partLibMethodBodyDefinition);
        var partLibMethodConceptViewCutInstrument = ((IContract)partLibMethodConcept).CreatePropertySource(partLibInstrumentDefinition);
        // GetConceptPropertySource is passed here without a cast to IContractPropertySource,
        // unlike the other SetDefaultEnumItem calls.
        SetDefaultEnumItem(partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutInstrument),
                           partLibInstrumentKompasEnumPropertyDefinitionItem, registry);
        var partLibMethodConceptViewCutPartLibFragmentName = ((IContract)partLibMethodConcept).CreatePropertySource(partLibFragmentNameDefinition);
        // Despite its name, this variable holds the source for the fragment-name definition.
        var partLibMethodConceptApplicabilityConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibFragmentName);
        partLibMethodConceptApplicabilityConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibConfiguration = ((IContract)partLibMethodConcept).CreatePropertySource(partLibConfigurationDefinition);

        var partLibMethodConceptViewCutPartLibConfigurationConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibConfiguration);
        partLibMethodConceptViewCutPartLibConfigurationConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibExchangeFile =
            ((IContract)partLibMethodConcept).CreatePropertySource(partLibExchangeFileDefinition);
        var partLibMethodConceptViewCutPartLibExchangeFileConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibExchangeFile);
        partLibMethodConceptViewCutPartLibExchangeFileConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibCutIntoSections =
            ((IContract)partLibMethodConcept).CreatePropertySource(partLibCutIntoSectionsDefinition);
        var partLibMethodConceptPartLibCutIntoSectionsConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibCutIntoSections);
        partLibMethodConceptPartLibCutIntoSectionsConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibVariant = ((IContract)partLibMethodConcept).CreatePropertySource(partLibVariantDefinition);
        var partLibMethodConceptPartLibVariantConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibVariant);
        partLibMethodConceptPartLibVariantConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibDefaultView = ((IContract)partLibMethodConcept).CreatePropertySource(partLibDefaultViewDefinition);
        var partLibMethodConceptPartLibDefaultViewConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibDefaultView);
        partLibMethodConceptPartLibDefaultViewConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibTransferMSourceContent = ((IContract)partLibMethodConcept).CreatePropertySource(partLibTransferMSourceContentEnumPropertyDefinition);
        var partLibMethodConceptViewCutPartLibTransferMSourceContentConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibTransferMSourceContent);
        partLibMethodConceptViewCutPartLibTransferMSourceContentConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibTransferMSourceExternalVariables = ((IContract)partLibMethodConcept).CreatePropertySource(partLibTransferMSourceExternalVariablesEnumPropertyDefinition);
        var partLibMethodConceptViewCutPartLibTransferMSourceExternalVariablesConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibTransferMSourceExternalVariables);
        partLibMethodConceptViewCutPartLibTransferMSourceExternalVariablesConceptPropertySource.IsDynamic = true;
        // Four of the document definitions used as table columns are attached here as dynamic
        // sources; the document-name definition is not among them.
        var partLibMethodConceptViewCutPartLibGuidDoc = ((IContract)partLibMethodConcept).CreatePropertySource(loodsmanDocGuidStringPropertyDefinition);
        var partLibMethodConceptViewCutPartLibGuidDocConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibGuidDoc);
        partLibMethodConceptViewCutPartLibGuidDocConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibKeyAttrDoc = ((IContract)partLibMethodConcept).CreatePropertySource(loodsmanDocKeyAttrStringPropertyDefinition);
        var partLibMethodConceptViewCutPartLibKeyAttrDocConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibKeyAttrDoc);
        partLibMethodConceptViewCutPartLibKeyAttrDocConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibTypeDoc = ((IContract)partLibMethodConcept).CreatePropertySource(loodsmanDocTypeStringPropertyDefinition);
        var partLibMethodConceptViewCutPartLibTypeDocConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibTypeDoc);
        partLibMethodConceptViewCutPartLibTypeDocConceptPropertySource.IsDynamic = true;
        var partLibMethodConceptViewCutPartLibVersionDoc = ((IContract)partLibMethodConcept).CreatePropertySource(loodsmanDocVersionStringPropertyDefinition);
        var partLibMethodConceptViewCutPartLibVersionDocConceptPropertySource =
            (IContractPropertySource)partLibMethodConcept.GetConceptPropertySource(partLibMethodConceptViewCutPartLibVersionDoc);
        partLibMethodConceptViewCutPartLibVersionDocConceptPropertySource.IsDynamic = true;

        // All three presentation sources are displayed for selection. Detail level is the only one
        // not marked dynamic, and detail level and view each default to the item kept for them
        // earlier.
        var partLibPresentation = partLibConcept.CreateSubConcept(Concepts.PartLibPresentationId, "Отображение", "@Presentation");
        var partLibPresentationView = ((IContract)partLibPresentation).CreatePropertySource(partLibDetalizationDefinition);
        var partLibPresentationViewConceptPropertySource = (IContractPropertySource)partLibPresentation.GetConceptPropertySource(partLibPresentationView);
        partLibPresentationViewConceptPropertySource.IsDisplayedForSelection = true;
        SetDefaultEnumItem(partLibPresentationViewConceptPropertySource, partLibDetalizationStandardEnumPropertyDefinitionItem, registry);
        var partLibPresentationPartLibView = ((IContract)partLibPresentation).CreatePropertySource(partLibViewDefinition);

        var partLibPresentationPartLibViewConceptPropertySource = (IContractPropertySource)partLibPresentation.GetConceptPropertySource(
                    partLibPresentationPartLibView);
        partLibPresentationPartLibViewConceptPropertySource.IsDynamic = true;
        partLibPresentationPartLibViewConceptPropertySource.IsDisplayedForSelection = true;
        SetDefaultEnumItem(partLibPresentationPartLibViewConceptPropertySource, frontViewEnumPropertyDefinitionItem, registry);
        var partLibPresentationPartLibShowAxisDefinition = ((IContract)partLibPresentation).CreatePropertySource(partLibShowAxisDefinition);

        var partLibPresentationPartLibShowAxisDefinitionConceptPropertySource =
            (IContractPropertySource)partLibPresentation.GetConceptPropertySource(partLibPresentationPartLibShowAxisDefinition);
        partLibPresentationPartLibShowAxisDefinitionConceptPropertySource.IsDynamic = true;
        partLibPresentationPartLibShowAxisDefinitionConceptPropertySource.IsDisplayedForSelection = true;

        var partLibCoatingConcept = partLibConcept.CreateSubConcept(Concepts.PartLibCoatingId, "Покрытие", "@StandardPartCoating");

        var partLibComponentPresentationConcept = partLibConcept.CreateSubConcept(Concepts.PartLibComponentPresentationId, "Представление компонента",
                "@OldPARTLibPresentationID");
        var partLibComponentPresentationConceptMethodLocation = ((IContract)partLibComponentPresentationConcept).CreatePropertySource(partLibMethodLocationDefinition);
        var partLibComponentPresentationConceptMethodLocationConceptPropertySource =
            (IContractPropertySource)partLibComponentPresentationConcept.GetConceptPropertySource(partLibComponentPresentationConceptMethodLocation);
        partLibComponentPresentationConceptMethodLocationConceptPropertySource.IsDynamic = true;
        partLibComponentPresentationConceptMethodLocationConceptPropertySource.IsHidden = true;
        partLibComponentPresentationConceptMethodLocationConceptPropertySource.IsUnique = true;
        // The same element-factory table is passed again, so both the component library concept
        // and this concept get a source based on one table.
        CreateElementFactoryCodePropertySourceInPartLibComponentLibConcept(partLibComponentPresentationConcept, elementFactoryCodePropertyDefinitionTable);

        // Only the section number is mandatory. The sub-section, additional block, nested section
        // and nested block sources are added with no flags.
        var partLibSpcectionConcept = partLibConcept.CreateSubConcept(Concepts.PartLibSpcSectionId, "Раздел спецификации", "@SpecificationSection");
        var partLibSpcectionConceptPartLibSpcSection = ((IContract)partLibSpcectionConcept).CreatePropertySource(partLibSpcSectionDefinition);
        var partLibSpcectionConceptPartLibSpcSectionConceptPropertySource =
            (IContractPropertySource)partLibSpcectionConcept.GetConceptPropertySource(partLibSpcectionConceptPartLibSpcSection);
        partLibSpcectionConceptPartLibSpcSectionConceptPropertySource.IsMandatory = true;
        ((IContract)partLibSpcectionConcept).CreatePropertySource(partLibSpcSubSectionDefinition);
        ((IContract)partLibSpcectionConcept).CreatePropertySource(partLibSpcAdditionalBlockDefinition);
        ((IContract)partLibSpcectionConcept).CreatePropertySource(partLibSpcNestedSectionDefinition);
        ((IContract)partLibSpcectionConcept).CreatePropertySource(partLibSpcNestedBlockDefinition);
        var partLibSpcectionConceptPartLibSpcColumns = ((IContract)partLibSpcectionConcept).CreatePropertySource(partLibSpcColumnsDefinition);
        var partLibSpcectionConceptPartLibSpcColumnsConceptPropertySource =
            (IContractPropertySource)partLibSpcectionConcept.GetConceptPropertySource(partLibSpcectionConceptPartLibSpcColumns);
        ((IPropertyValueOwner)partLibSpcectionConceptPartLibSpcColumnsConceptPropertySource).AssignPropertyValue(partLibSpcColumnsDefinition, null, new StringPropertyValueProxy("5.1=@Name,@Designation_k3d", registry.CommonModelRegistry));
        partLibSpcectionConceptPartLibSpcColumnsConceptPropertySource.IsDefaultIfEmpty = true;

        var partLibHotSpotsConcept = partLibConcept.CreateSubConcept(Concepts.PartLibHotSpotsId, "Характерные точки", "@HotSpots");
        var partLibHotSpotsConceptHotSpot1 = partLibHotSpotsConcept.CreateSubConcept(Concepts.PartLibHotSpot1Id, "Характерная точка 1", "@HotSpot1");
        var partLibHotSpotsConceptHotSpot2 = partLibHotSpotsConcept.CreateSubConcept(Concepts.PartLibHotSpot2Id, "Характерная точка 2", "@HotSpot2");
        var partLibHotSpotsConceptHotSpot3 = partLibHotSpotsConcept.CreateSubConcept(Concepts.PartLibHotSpot3Id, "Характерная точка 3", "@HotSpot3");
        // Each of the three hot-spot concepts gets its own eleven sources from the same
        // definitions, so adding a definition to one concept means adding it inside this loop.
        foreach (var hotSpotConcept in new IConcept[] { partLibHotSpotsConceptHotSpot1, partLibHotSpotsConceptHotSpot2, partLibHotSpotsConceptHotSpot3 })
        {
            var contractHotSpotConcept = (IContract)hotSpotConcept;
            contractHotSpotConcept.CreatePropertySource(hotPointAttrCodeStringPropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointAttrValueDoublePropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointTitleStringPropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointHintStringPropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointVisibleBooleanPropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointKxDoublePropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointKyDoublePropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointKzDoublePropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointXDoublePropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointYDoublePropertyDefinition);
            contractHotSpotConcept.CreatePropertySource(hotPointZDoublePropertyDefinition);
        }

        var manufacturerAndSupplierConcept = conceptForest.CreateConcept(Concepts.ManufacturersSuppliersId, "Производители и поставщики", "@ManufacturersSuppliers");

        // Created at the top level and then moved under the manufacturers-and-suppliers concept
        // through SuperConcept, instead of through CreateSubConcept.
        var manufacturerConcept = conceptForest.CreateConcept(Concepts.ManufacturerId, "Производитель", "@Manufacturer");
        manufacturerConcept.SuperConcept = manufacturerAndSupplierConcept;
        var eMail = ((IContract)manufacturerConcept).CreatePropertySource(eMailDefinition);
        var eMailConformity =
            (IContractPropertySource)manufacturerConcept.GetConceptPropertySource(eMail);
        eMailConformity.IsDynamic = true;
        var webSite = ((IContract)manufacturerConcept).CreatePropertySource(webSiteDefinition);
        var webSiteConformity =
            (IContractPropertySource)manufacturerConcept.GetConceptPropertySource(webSite);
        webSiteConformity.IsDynamic = true;
        var address = ((IContract)manufacturerConcept).CreatePropertySource(addressDefinition);
        var addressConformity =
            (IContractPropertySource)manufacturerConcept.GetConceptPropertySource(address);
        addressConformity.IsDynamic = true;
        var logo = ((IContract)manufacturerConcept).CreatePropertySource(logoDefinition);
        // The logo and full-name sources are kept uncast because they are passed as the second
        // argument when the link-end sources are created below.
        var logoConformity = manufacturerConcept.GetConceptPropertySource(logo);
        ((IContractPropertySource)logoConformity).IsDynamic = true;
        var fullOrgName = ((IContract)manufacturerConcept).CreatePropertySource(fullOrgNameDefinition);
        var fullOrgNameConformity = manufacturerConcept.GetConceptPropertySource(fullOrgName);
        ((IContractPropertySource)fullOrgNameConformity).IsDynamic = true;
        var phone = ((IContract)manufacturerConcept).CreatePropertySource(phoneDefinition);
        var phoneConformity =
            (IContractPropertySource)manufacturerConcept.GetConceptPropertySource(phone);
        phoneConformity.IsDynamic = true;
        var fax = ((IContract)manufacturerConcept).CreatePropertySource(faxDefinition);
        var faxConformity =
            (IContractPropertySource)manufacturerConcept.GetConceptPropertySource(fax);
        faxConformity.IsDynamic = true;

        // This concept gets no sources here; its two sources are added through the manufacturer
        // link end in the link region.
        var productManufacturerSupplierConcept = conceptForest.CreateConcept(Concepts.ProductManufacturerSupplierId, "Производитель/поставщик",
                "@ProductManufacturerSupplier");

        // Every source of the integration and link-to-1C concepts is hidden and none is marked
        // dynamic.
        var integrationConcept = conceptForest.CreateConcept(Concepts.IntegrationId, "Интеграция", "@Integration");
        var designationK3dPropertySource = ((IContract)integrationConcept).CreatePropertySource(designationK3dDefinition);
        var designationK3dPropertySourceConceptPropertySource =
            (IContractPropertySource)integrationConcept.GetConceptPropertySource(designationK3dPropertySource);
        designationK3dPropertySourceConceptPropertySource.IsHidden = true;
        var designationSwPropertySource = ((IContract)integrationConcept).CreatePropertySource(designationSwDefinition);
        var designationSwPropertySourceConceptPropertySource =
            (IContractPropertySource)integrationConcept.GetConceptPropertySource(designationSwPropertySource);
        designationSwPropertySourceConceptPropertySource.IsHidden = true;

        var linkTo1CConcept = conceptForest.CreateConcept(Concepts.LinkTo1CId, "Связь с 1С", "@LinkTo1C");
        var library1PropertySource = ((IContract)linkTo1CConcept).CreatePropertySource(library1Definition);
        var library1PropertySourceConceptPropertySource =
            (IContractPropertySource)linkTo1CConcept.GetConceptPropertySource(library1PropertySource);
        library1PropertySourceConceptPropertySource.IsHidden = true;
        var code1CPropertySource = ((IContract)linkTo1CConcept).CreatePropertySource(code1сDefinition);
        var code1CPropertySourceConceptPropertySource =
            (IContractPropertySource)linkTo1CConcept.GetConceptPropertySource(code1CPropertySource);
        code1CPropertySourceConceptPropertySource.IsHidden = true;
        var name1CPropertySource = ((IContract)linkTo1CConcept).CreatePropertySource(name1СDefinition);
        var name1CPropertySourceConceptPropertySource =
            (IContractPropertySource)linkTo1CConcept.GetConceptPropertySource(name1CPropertySource);
        name1CPropertySourceConceptPropertySource.IsHidden = true;

        // The parameters and location sources are kept as variables so that the sub-concept below
        // can look up its own objects for them.
        var externalObjectsConcept = conceptForest.CreateConcept(Concepts.ExternalObjectsId, "Внешние объекты", "@ExternalObjects");
        var externalParametersPropertySource = ((IContract)externalObjectsConcept).CreatePropertySource(externalObjectsParams);
        var externalParametersPropertySourceConceptPropertySource
            = (IContractPropertySource)externalObjectsConcept.GetConceptPropertySource(externalParametersPropertySource);
        externalParametersPropertySourceConceptPropertySource.IsHidden = true;
        externalParametersPropertySourceConceptPropertySource.IsDynamic = true;
        var externalLocationPropertySource = ((IContract)externalObjectsConcept).CreatePropertySource(externalObjectsLocation);
        var externalLocationPropertySourceConceptPropertySource =
            (IContractPropertySource)externalObjectsConcept.GetConceptPropertySource(externalLocationPropertySource);
        externalLocationPropertySourceConceptPropertySource.IsHidden = true;
        externalLocationPropertySourceConceptPropertySource.IsDynamic = true;

        // The name, object and version sources get no flags; type is hidden and the numeric id is
        // unique and hidden.
        var loodsmanObjectConcept = externalObjectsConcept.CreateSubConcept(Concepts.LoodsmanId, "ЛОЦМАН:PLM", "@LoodsmanObjects");
        ((IAbleToHaveDescription)loodsmanObjectConcept).Description = "Объект ЛОЦМАН:PLM";
        ((IContract)loodsmanObjectConcept).CreatePropertySource(loodsmanObjectName);
        ((IContract)loodsmanObjectConcept).CreatePropertySource(loodsmanObject);
        ((IContract)loodsmanObjectConcept).CreatePropertySource(loodsmanObjectVersion);
        var objectTypePropertySource = ((IContract)loodsmanObjectConcept).CreatePropertySource(loodsmanObjectType);
        var objectTypePropertySourceConceptPropertySource =
            (IContractPropertySource)loodsmanObjectConcept.GetConceptPropertySource(objectTypePropertySource);
        objectTypePropertySourceConceptPropertySource.IsHidden = true;
        var loodsmanNumericIDPropertySource = ((IContract)loodsmanObjectConcept).CreatePropertySource(loodsmanObjectId);
        var loodsmanNumericIDPropertySourceConceptPropertySource
            = (IContractPropertySource)loodsmanObjectConcept.GetConceptPropertySource(loodsmanNumericIDPropertySource);
        loodsmanNumericIDPropertySourceConceptPropertySource.IsUnique = true;
        loodsmanNumericIDPropertySourceConceptPropertySource.IsHidden = true;

        var loodsmanExternalParametersConceptPropertySource =
            (IContractPropertySource)loodsmanObjectConcept.GetConceptPropertySource(externalParametersPropertySource);
        // Both inherited sources are given the last index. With, say, seven sources, each
        // assignment writes 6; how two sources with the same position are ordered is decided by
        // the concept, not here. IsHidden and IsDynamic are set again on the sub-concept's own
        // source objects.
        loodsmanExternalParametersConceptPropertySource.Position = loodsmanObjectConcept.ConceptPropertySources.Count() - 1;
        loodsmanExternalParametersConceptPropertySource.IsHidden = true;
        loodsmanExternalParametersConceptPropertySource.IsDynamic = true;
        var loodsmanExternalLocationConceptPropertySource =
            (IContractPropertySource)loodsmanObjectConcept.GetConceptPropertySource(externalLocationPropertySource);
        loodsmanExternalLocationConceptPropertySource.Position = loodsmanObjectConcept.ConceptPropertySources.Count() - 1;
        loodsmanExternalLocationConceptPropertySource.IsHidden = true;
        loodsmanExternalLocationConceptPropertySource.IsDynamic = true;
        // Runs after every column of the table has been added and after the external objects
        // concept and its sub-concept are built.
        CreateLoodsmanDocsConcept(externalObjectsConcept, loodsmanScrPropDefTable);

        #endregion

        #region LinkDefinitionForest

        // Link definitions join concepts through ends scoped with AddScope. These ends can in turn
        // become property sources of concepts, so this region needs the concept variables above.
        var linkDefinitionForest = registry.LinksPackageRegistry;
        ILinkDefGroup commonLinkDefGroup =
            linkDefinitionForest.CreateLinkDefCatalog().CreateLinkDefinitionCatalogNode(CommonLinkGroupId, "Общие типы связей");
        ILinkDefinition producedByLinkDefinition =
            commonLinkDefGroup.CreateLinkDefinition(Definitions.ProductManufacturerLinkId, "PRODUCTMANUFACTURERLINK");
        // The two ends of the manufacturer link use GUIDs parsed from literals and a named code
        // argument, with no multiplicity argument.
        var manufacturerLinkEnd = producedByLinkDefinition.CreateLinkDefinitionEnd(
                                      new Guid("8930EEE5-6A5F-438D-9D1C-7920FC29DF89"), "Производитель",
                                      code: "MANUFACTURERLINKEND");
        manufacturerLinkEnd.AddScope(manufacturerConcept);
        var productLinkEnd = producedByLinkDefinition.CreateLinkDefinitionEnd(
                                 new Guid("DB67F465-475B-49B2-B977-CDE7AEE4FB91"), "Продукция",
                                 code: "PRODUCTLINKEND");
        productLinkEnd.AddScope(productManufacturerSupplierConcept);
        // Both sources here are created through manufacturerLinkEnd, one showing logoConformity
        // and one showing fullOrgNameConformity. Both are dynamic and take their display names
        // from the matching definitions.
        var manufacturerLinkEndConceptPropertySource =
            ((IContract)productManufacturerSupplierConcept).CreatePropertySource(manufacturerLinkEnd, logoConformity);
        var manufacturerLinkEndConceptPropertySourceConceptPropertySource =
            (IContractPropertySource)productManufacturerSupplierConcept.GetConceptPropertySource(manufacturerLinkEndConceptPropertySource);
        manufacturerLinkEndConceptPropertySourceConceptPropertySource.IsDynamic = true;
        manufacturerLinkEndConceptPropertySourceConceptPropertySource.IsNameManuallySet = true;
        manufacturerLinkEndConceptPropertySourceConceptPropertySource.SetDisplayName(((IAbleToHaveChangeableName)logoDefinition).Name);
        var productLinkEndConceptPropertySource =
            ((IContract)productManufacturerSupplierConcept).CreatePropertySource(manufacturerLinkEnd, fullOrgNameConformity);

        var productLinkEndConceptPropertySourceConceptPropertySource =
            (IContractPropertySource)productManufacturerSupplierConcept.GetConceptPropertySource(productLinkEndConceptPropertySource);
        productLinkEndConceptPropertySourceConceptPropertySource.IsDynamic = true;
        productLinkEndConceptPropertySourceConceptPropertySource.IsNameManuallySet = true;
        productLinkEndConceptPropertySourceConceptPropertySource.SetDisplayName(((IAbleToHaveChangeableName)fullOrgNameDefinition).Name);

        ILinkDefinition linkSpecObjTemplate = commonLinkDefGroup.CreateLinkDefinition(Definitions.SpecificationObjectSettingsTemplateId, "@SpecificationObjectSettingsTemplate");

        // The template end has multiplicity One and is scoped to the specification section
        // concept. The object end is OneOrMany, scoped to materials, sortament exemplars and
        // parts, and aggregates.
        var specTemplateEnd = linkSpecObjTemplate.CreateLinkDefinitionEnd(new Guid("505BB919-0DD1-427C-8D96-8A7C6612ABBD"),
                              "Шаблон настроек объекта спецификации", LinkDefinitionEndMultiplicity.One,
                              "@SpecificationObjectSettingsTemplate");
        specTemplateEnd.AddScope(partLibSpcectionConcept);
        var specTemplateSourceevice = linkSpecObjTemplate.CreateLinkDefinitionEnd(new Guid("7D3B775D-D211-4AE1-BBE4-D0CCACCBC494"), "Объект спецификации", LinkDefinitionEndMultiplicity.OneOrMany,
                                      "@SpecificationObject");
        specTemplateSourceevice.AddScope(materialConcept);
        specTemplateSourceevice.AddScope(sortamentExConcept);
        specTemplateSourceevice.AddScope(partLibPartConcept);
        specTemplateSourceevice.Aggregate = true;
        specTemplateSourceevice.RefersAs = "Использует...";

        specTemplateEnd.RefersAs = "Применяется для...";
        // conceptFirst is the name source of the classification item concept (taken where that concept is made).
        // It is reused here as the property shown through the template end, so that lookup must
        // run before this line.
        var consistOfMaterialPropSource = ((IContract)materialConcept).CreatePropertySource(specTemplateEnd, conceptFirst);
        var consistOfMaterialPropSourceConceptPropertySource =
            (IContractPropertySource)materialConcept.GetConceptPropertySource(consistOfMaterialPropSource);
        consistOfMaterialPropSourceConceptPropertySource.IsNameManuallySet = true;
        consistOfMaterialPropSourceConceptPropertySource.SetDisplayName("Шаблон настроек объекта спецификации");
        consistOfMaterialPropSourceConceptPropertySource.IsDynamic = true;
        var consistOfSortamentPropSource = ((IContract)sortamentExConcept).CreatePropertySource(specTemplateEnd, conceptFirst);
        var consistOfSortamentPropSourceConceptPropertySource =
            (IContractPropertySource)sortamentExConcept.GetConceptPropertySource(consistOfSortamentPropSource);
        consistOfSortamentPropSourceConceptPropertySource.IsNameManuallySet = true;
        consistOfSortamentPropSourceConceptPropertySource.SetDisplayName("Шаблон настроек объекта спецификации");
        consistOfSortamentPropSourceConceptPropertySource.IsDynamic = true;
        var consistOfPartPropSourcePart = ((IContract)partLibPartConcept).CreatePropertySource(specTemplateEnd, conceptFirst);

        var consistOfPartPropSourcePartConceptPropertySource =
            (IContractPropertySource)partLibPartConcept.GetConceptPropertySource(consistOfPartPropSourcePart);
        consistOfPartPropSourcePartConceptPropertySource.IsNameManuallySet = true;
        consistOfPartPropSourcePartConceptPropertySource.SetDisplayName("Шаблон настроек объекта спецификации");
        consistOfPartPropSourcePartConceptPropertySource.IsDynamic = true;

        ILinkDefinition consistOfLD = commonLinkDefGroup.CreateLinkDefinition(Definitions.ConsistOfLinkId, "@ConsistsOf");

        // Both ends of the consists-of link share the display name, the ZeroOrMany multiplicity
        // and the component concept scope; they differ in GUID, @-prefixed code and aggregation.
        consistOfLD.Direction = LinkDefDirection.Forward;
        var partMemberConsistOfLDE = consistOfLD.CreateLinkDefinitionEnd(
                                         new Guid("5BA6843F-FD4F-49DC-BB44-1C0BF1D2C195"), "Изделие",
                                         LinkDefinitionEndMultiplicity.ZeroOrMany, "@Assembly");

        partMemberConsistOfLDE.AddScope(partLibComponentConcept);
        var partLibElementLinkScope = consistOfLD.CreateLinkDefinitionEnd(
                                          new Guid("E5845537-5198-4390-B35D-3E366A701D7A"), "Изделие", LinkDefinitionEndMultiplicity.ZeroOrMany,
                                          "@Part");

        partLibElementLinkScope.AddScope(partLibComponentConcept);
        ((IConceptAppointer)consistOfLD).EnsureRoleConcept(quantityConcept);
        partMemberConsistOfLDE.Aggregate = true;

        var materialLinkDefinition = commonLinkDefGroup.CreateLinkDefinition(Definitions.PartLibMaterialLinkId, "MATERIALPARTLINK");

        var materialLinkDefinitionEnd = materialLinkDefinition.CreateLinkDefinitionEnd(
                                            new Guid("36ED6FE3-1061-45C0-8AFC-6B3A38684709"), "Материал",
                                            code: "MATERIALLINKEND");
        // The material end accepts both material and sortament exemplar concepts; the part end is
        // scoped to components and aggregates.
        materialLinkDefinitionEnd.AddScope(materialConcept);
        materialLinkDefinitionEnd.AddScope(sortamentExConcept);
        var materialLinkDefinitionPartLibLinkDefinitionMemberEnd = materialLinkDefinition.CreateLinkDefinitionEnd(
                    new Guid("9583B929-9198-4B2E-AE14-E4305D34F5AD"), "Изделие", code: "PARTLINKEND");
        materialLinkDefinitionPartLibLinkDefinitionMemberEnd.AddScope(partLibComponentConcept);
        materialLinkDefinitionPartLibLinkDefinitionMemberEnd.Aggregate = true;

        #endregion

        var formulaForest = registry.FormulasPackageRegistry;
        // Only creates the formula catalog. The result is not kept, and no formulas are added in
        // this method.
        formulaForest.CreateFormulaCatalog();

        // Ten runtime classes are marked permanent after the whole model is built; each call
        // passes the RunTimeClass of one data class.
        registry.MakePermanent(Welletec.Polynom.Wrapper.Properties.DefinitionData.RunTimeClass());
        registry.MakePermanent(Welletec.Polynom.Wrapper.Properties.ComplexConditionData.RunTimeClass());
        registry.MakePermanent(Welletec.Polynom.Wrapper.Properties.SimpleConditionData.RunTimeClass());
        registry.MakePermanent(Welletec.Polynom.Wrapper.Properties.ComparingConditionDefinitionData.RunTimeClass());
        registry.MakePermanent(Welletec.Polynom.Wrapper.Properties.ComparingConditionDefinitionEndData.RunTimeClass());
        registry.MakePermanent(Welletec.Polynom.Wrapper.Common.BaseCatalogData.RunTimeClass());
        registry.MakePermanent(Welletec.Polynom.Wrapper.Common.BaseGroupData.RunTimeClass());
        registry.MakePermanent(PropertySourceData.RunTimeClass());
        registry.MakePermanent(RowPropertyDefinitionItemData.RunTimeClass());
        registry.MakePermanent(LinkDefinitionEndData.RunTimeClass());

        // Runs last, with only the registry, so every definition, concept and link created above
        // already exists when it runs.
        CreateSecurityPart(registry);
    }


    #endregion
}
