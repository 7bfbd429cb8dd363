/*
 * Builds the document concept's new property definitions in one pass and returns, as one list,
 * every model object it creates or changes. Plain string and date definitions come first, then
 * enum and enum-string definitions with their items. Table definitions follow, and their columns
 * are property sources pointing at definitions made earlier in the method, so each of those must
 * exist before its table is built. Once everything exists, twenty definitions are bound to the
 * document concept through CreateConceptPropertySource with IsDynamic set. Finally the registry's
 * existing document-type enum is marked non-persistent and given nine items. The local list is the
 * only state the steps share.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;

public static partial class PropertiesModelDeployer
{
    /// <summary>
    /// Создание новых свойств для концепта документа.
    /// </summary>
    public static IList<IModelObject> CreateAndAddNewDocumentConceptProperties(IPropertiesModelRegistry registry)
    {
        //Лист с добавленными новыми свойствами
        var newModelObjects = new List<IModelObject>();

        //Получаем нужные нам группы
        var documentConcept = registry.ConceptsPackageRegistry.DocumentConcept;
        // Every new definition below is created through this package registry. The document
        // concept fetched above is used only at the end, when the concept property sources are
        // made.
        var registryPropDef = registry.PropertyDefinitionsPackageRegistry;
        // The common group receives only the two validity dates, start and finish. Every other
        // definition created here goes into the documents group.
        var commonPropDefGroup = registryPropDef.CommonPropDefGroup;
        var documentsPropDefGroup = registryPropDef.DocumentsPropDefGroup;

        //Все новые свойства для концепта документа. Добавляются в колекцию, чтобы закрепление в концепте было единовременным

        //Вид документа
        var documentClassPropDef = registryPropDef.CreatePropertyDefinition(Definitions.DocumentClassId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                            "Вид документа", ArbitraryAttributeNames.ArbitraryAttributePrefix+"DocumentClass");
        // Each CreatePropertyDefinition call takes an identifier from Definitions, a group, a
        // value type, a display name and an attribute name. The attribute name is the shared
        // arbitrary-attribute prefix with a fixed suffix appended, here prefix + "DocumentClass".
        // The suffix does not always spell the identifier's name, as with "KGSgroup" for
        // KgsGroupId below.
        newModelObjects.Add(documentClassPropDef);

        //Номер/Обозначение документа
        var numberDesignationDocumentPropDef = registryPropDef.CreatePropertyDefinition(Definitions.NumberDesignationDocumentId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                           "Номер/Обозначение документа", ArbitraryAttributeNames.ArbitraryAttributePrefix+"NumberDesignationDocument");
        // Like the document class, this string definition is bound directly to the concept at the
        // end and is never used as a table column.
        newModelObjects.Add(numberDesignationDocumentPropDef);

        //Вид изменения
        var changeTypePropDef = (IEnumPropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.ChangeTypeId, documentsPropDefGroup, PropertyDefinitionType.Enum,
                                                                             "Вид изменения", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ChangeType");
        // The result is cast to IEnumPropertyDefinition so that AddItem is available. This cast
        // only succeeds while the type passed is PropertyDefinitionType.Enum.
        newModelObjects.Add(changeTypePropDef);

        // Элементы перечисляемого
        var enumItemPropDef = changeTypePropDef.AddItem("Восстановлен");
        // enumItemPropDef gets its type through var from this first
        // IEnumPropertyDefinition.AddItem call and is reassigned for every later plain-enum item.
        // Each returned item object is appended right after it is created, so change type
        // contributes five entries to the list: the definition and its four items.
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = changeTypePropDef.AddItem("Не применяется");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = changeTypePropDef.AddItem("Отменен");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = changeTypePropDef.AddItem("Отменен в части");
        // Change type is never bound to the concept directly. In this method it reaches the
        // concept only as a column of the application-procedure table built further down.
        newModelObjects.Add(enumItemPropDef);

        //Группа КГС
        var kgsGroupPropDef = registryPropDef.CreatePropertyDefinition(Definitions.KgsGroupId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                                           "Группа КГС", ArbitraryAttributeNames.ArbitraryAttributePrefix+"KGSgroup");
        // The description is assigned to the returned definition after creation, since
        // CreatePropertyDefinition takes no description argument. Definitions without such an
        // assignment keep the registry's default description.
        kgsGroupPropDef.Description = "Группа Классификатора государственных стандартов";
        // The KGS group definition is a string in the documents group and is bound to the concept
        // at the end.
        newModelObjects.Add(kgsGroupPropDef);

        //Код МКС
        var mksCodePropDef = registryPropDef.CreatePropertyDefinition(Definitions.MksCodeId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                    "Код МКС", ArbitraryAttributeNames.ArbitraryAttributePrefix+"MKScode");
        // The MKS code follows the same pattern as the KGS group: a string type, the documents
        // group, a description set afterwards and direct binding to the concept.
        mksCodePropDef.Description = "Код МКС - цифровой код, присвоенный документу в соответствии с Межгосударственным классификатором стандартов";
        newModelObjects.Add(mksCodePropDef);

        //Код ОКС
        var oksCodePropDef = registryPropDef.CreatePropertyDefinition(Definitions.OksCodeId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                      "Код ОКС", ArbitraryAttributeNames.ArbitraryAttributePrefix+"OKScode");
        // The OKS code repeats the MKS pattern with its own identifier, attribute suffix "OKScode"
        // and description.
        oksCodePropDef.Description = "Код ОКС - цифровой код, присвоенный документу в соответствии с Общероссийским классификатором стандартов";
        newModelObjects.Add(oksCodePropDef);

        //Принявший орган
        var approvingAuthorityPropDef = registryPropDef.CreatePropertyDefinition(Definitions.ApprovingAuthorityId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                    "Принявший орган", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ApprovingAuthority");
        // The approving authority, publication info, developer and approved definitions are plain
        // strings with no description, and each is bound to the concept later.
        newModelObjects.Add(approvingAuthorityPropDef);

        //Сведения о публикациях
        var publicationInfoPropDef = registryPropDef.CreatePropertyDefinition(Definitions.PublicationInfoId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                                 "Сведения о публикациях", ArbitraryAttributeNames.ArbitraryAttributePrefix+"PublicationInfo");
        newModelObjects.Add(publicationInfoPropDef);

        //Разработчик документа
        var developerDocumentPropDef = registryPropDef.CreatePropertyDefinition(Definitions.DeveloperDocumentId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                                  "Разработчик документа", ArbitraryAttributeNames.ArbitraryAttributePrefix+"DeveloperDocument");
        newModelObjects.Add(developerDocumentPropDef);

        //Утвержден
        var approvedPropDef = registryPropDef.CreatePropertyDefinition(Definitions.ApprovedId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                        "Утвержден", ArbitraryAttributeNames.ArbitraryAttributePrefix+"Approved");
        // This is the last of the plain string definitions before the dates. The next two use
        // PropertyDefinitionType.DateTime and the common group.
        newModelObjects.Add(approvedPropDef);

        //Дата начала действия
        var startDatePropDef = registryPropDef.CreatePropertyDefinition(Definitions.StartDateId, commonPropDefGroup, PropertyDefinitionType.DateTime,
                                                                        "Дата начала действия", ArbitraryAttributeNames.ArbitraryAttributePrefix+"StartDate");
        // Start date is reused three times: as a mandatory column of the replacement-documents
        // table, as a column of the application-procedure table, and as a direct concept property.
        newModelObjects.Add(startDatePropDef);

        //Дата окончания действия
        var finishDatePropDef = registryPropDef.CreatePropertyDefinition(Definitions.FinishDateId, commonPropDefGroup, PropertyDefinitionType.DateTime,
                                                                         "Дата окончания действия", ArbitraryAttributeNames.ArbitraryAttributePrefix+"FinishDate");
        // Finish date shares the start date's type and group. It appears in the
        // application-procedure table and is bound to the concept, but it is not a column of the
        // replacement-documents table.
        newModelObjects.Add(finishDatePropDef);

        //Дата изменения/редакции
        var changeRevisionDatePropDef = registryPropDef.CreatePropertyDefinition(Definitions.ChangeRevisionDateId, documentsPropDefGroup, PropertyDefinitionType.DateTime,
                                                                                 "Дата изменения/редакции", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ChangeRevisionDate");
        // Change/revision date is a DateTime in the documents group rather than the common group.
        // It is used both as an application-procedure column and as a concept property.
        changeRevisionDatePropDef.Description = "Дата редакции соответствует дате принятия документа, вносящего изменения";
        newModelObjects.Add(changeRevisionDatePropDef);

        //Дата принятия/утверждения
        var acceptanceApprovalDatePropDef = registryPropDef.CreatePropertyDefinition(Definitions.AcceptanceApprovalDateId, documentsPropDefGroup, PropertyDefinitionType.DateTime,
                                                                                 "Дата принятия/утверждения", ArbitraryAttributeNames.ArbitraryAttributePrefix + "AcceptanceApprovalDate");
        // Acceptance/approval date mirrors the change/revision date: a DateTime in the documents
        // group, a description, one application-procedure column and a concept binding.
        acceptanceApprovalDatePropDef.Description = "Дата подписания или утверждения документа";
        newModelObjects.Add(acceptanceApprovalDatePropDef);

        //Документ соответствия
        var complianceDocumentPropDef = registryPropDef.CreatePropertyDefinition(Definitions.ComplianceDocumentId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                       "Документ соответствия", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ComplianceDocument");
        // The compliance document string is never bound to the concept directly. It becomes the
        // second mandatory column of the degree-of-compliance table. Its description holds an
        // embedded \n between its two sentences.
        complianceDocumentPropDef.Description = "Указывается международный, региональный стандарт или стандарт иностранного государства, которому соответствует ГОСТ, ГОСТ Р, ПНСТ.\nДля международного, регионального стандарта или стандарта иностранного государства указывается документ, разработанный на его основе";
        newModelObjects.Add(complianceDocumentPropDef);

        //Заменен/Взамен
        var replacedByInsteadOfPropDef = (IEnumPropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.ReplacedByInsteadOfId, documentsPropDefGroup,
                                                                                                            PropertyDefinitionType.Enum, "Заменен/Взамен", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ReplacedByInsteadOf");
        // The same IEnumPropertyDefinition cast as for change type is used here, so an
        // InvalidCastException is raised if the created object does not implement that interface.
        // This two-item enum feeds only the first column of the replacement-documents table.
        newModelObjects.Add(replacedByInsteadOfPropDef);
        enumItemPropDef = replacedByInsteadOfPropDef.AddItem("Заменен на");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = replacedByInsteadOfPropDef.AddItem("Применяется взамен");
        // The two items are added in this order, and the enumItemPropDef variable from the
        // change-type block is reused for them.
        newModelObjects.Add(enumItemPropDef);

        //Заменяющий документ
        var replacementDocumentPropDef = registryPropDef.CreatePropertyDefinition(Definitions.ReplacementDocumentId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                                   "Заменяющий/заменяемый документ", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ReplacementDocument");
        // This string definition exists in this method only to supply the second column of the
        // replacement-documents table. It is not bound to the concept on its own.
        newModelObjects.Add(replacementDocumentPropDef);

        //Заменяющие и заменяемые документы
        var replacementDocumentsPropDef = (ITablePropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.ReplacementDocumentsId, documentsPropDefGroup,
                                                                                                              PropertyDefinitionType.Table,
                                                                                   "Заменяющие и заменяемые документы", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ReplacementDocuments");
        // The table definition is cast to ITablePropertyDefinition so that CreatePropertySource
        // and GetTablePropertyDefinitionColumn are available. The other two table definitions
        // later in the method use the same cast with PropertyDefinitionType.Table.
        newModelObjects.Add(replacementDocumentsPropDef);

        //Сформируем колонки из имеющихся строковых и объектных свойств
        var propSourceType = replacementDocumentsPropDef.CreatePropertySource(replacedByInsteadOfPropDef);
        // CreatePropertySource wraps an existing definition as a column source for this table. The
        // source object is appended to the result like a definition, so the list carries the
        // columns as well as the definitions they point at.
        newModelObjects.Add(propSourceType);
        // The column is found by passing the source back to the same table, so the source must be
        // created first. Each of the three sources in this table gets the same treatment, which
        // makes all three columns mandatory.
        replacementDocumentsPropDef.GetTablePropertyDefinitionColumn(propSourceType).IsMandatory = true;

        var propSourceReplacementDocument = replacementDocumentsPropDef.CreatePropertySource(replacementDocumentPropDef);
        newModelObjects.Add(propSourceReplacementDocument);
        replacementDocumentsPropDef.GetTablePropertyDefinitionColumn(propSourceReplacementDocument).IsMandatory = true;

        // Start date was created earlier in the common group. This column therefore links the
        // table to a definition that is also bound to the concept by itself.
        var propSourceStartDate = replacementDocumentsPropDef.CreatePropertySource(startDatePropDef);
        newModelObjects.Add(propSourceStartDate);
        replacementDocumentsPropDef.GetTablePropertyDefinitionColumn(propSourceStartDate).IsMandatory = true;

        //Номер изменения
        var changeNumberPropDef = registryPropDef.CreatePropertyDefinition(Definitions.ChangeNumberId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                           "Номер изменения", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ChangeNumber");
        // Change number is a plain string used only as the first column of the
        // application-procedure table.
        newModelObjects.Add(changeNumberPropDef);

        //Особенности применения
        var applicationFeaturesPropDef = (IEnumPropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.ApplicationFeaturesId, documentsPropDefGroup, PropertyDefinitionType.Enum,
                                                                                               "Особенности применения", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ApplicationFeatures");
        // Application features is a plain enum with four items, bound directly to the concept
        // rather than used as a column.
        newModelObjects.Add(applicationFeaturesPropDef);
        enumItemPropDef = applicationFeaturesPropDef.AddItem("Применяется для целей технического регламента");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = applicationFeaturesPropDef.AddItem("Применяется как межгосударственный стандарт");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = applicationFeaturesPropDef.AddItem("Не применяется как межгосударственный стандарт");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = applicationFeaturesPropDef.AddItem("Применяется для целей технического регламента и применяется как межгосударственный стандарт");
        // The fourth item combines the texts of the first and second items into a single choice.
        newModelObjects.Add(enumItemPropDef);

        //Принадлежность к ДСОП
        var dsopBelongingPropDef = (IEnumPropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.DsopBelongingId, documentsPropDefGroup, PropertyDefinitionType.Enum,
                                                                                                "Принадлежность к ДСОП", ArbitraryAttributeNames.ArbitraryAttributePrefix+"DSOPbelonging");
        // The DSOP belonging enum gets a description and exactly one item, and it is bound
        // directly to the concept.
        dsopBelongingPropDef.Description = "\"Принадлежность к ДСОП\" проставляется действующим национальным и введенным в действие на территории Российской Федерации межгосударственным стандартам, которые могут применяться предприятиями оборонно-промышленного комплекса в отношении оборонной продукции (товаров, работ, услуг) по государственному оборонному заказу";
        newModelObjects.Add(dsopBelongingPropDef);
        enumItemPropDef = dsopBelongingPropDef.AddItem("Документ двойного назначения");
        newModelObjects.Add(enumItemPropDef);

        //Статус документа
        var documentStatusPropDef = (IEnumStringPropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.DocumentStatusId, documentsPropDefGroup,
                                                                                                             PropertyDefinitionType.EnumString,
                                                                                                "Статус документа", ArbitraryAttributeNames.ArbitraryAttributePrefix+"DocumentStatus");
        // Document status uses PropertyDefinitionType.EnumString and is cast to
        // IEnumStringPropertyDefinition, whose AddItem takes a second string after the item name.
        // The plain enums above call a single-argument AddItem.
        newModelObjects.Add(documentStatusPropDef);

        // Элементы перечислимого
        var statusItemPropDef = documentStatusPropDef.AddItem("Действующий", "проставляется всем документам, дата вступления в силу которых уже наступила");
        // statusItemPropDef gets its type through var from this first EnumString AddItem and is
        // reassigned for the harmonization items below. Both EnumString definitions must therefore
        // return the same item type for those reassignments to compile.
        newModelObjects.Add(statusItemPropDef);
        statusItemPropDef = documentStatusPropDef.AddItem("Недействующий", "проставляется тем документам, которые отменены, признаны утратившими силу или недействующими, а также тем, которые фактически утратили силу в связи с истечением срока действия или в связи с изменением законодательства");
        newModelObjects.Add(statusItemPropDef);
        statusItemPropDef = documentStatusPropDef.AddItem("Не вступил в силу", "проставляется нормативным документам, дата вступления в силу которых связана с официальным опубликованием либо с наступлением определенной, указанной в самом документе, датой");
        newModelObjects.Add(statusItemPropDef);
        statusItemPropDef = documentStatusPropDef.AddItem("Применение в качестве национального стандарта РФ прекращено", "применение документа в качестве национального стандарта РФ прекращено");
        newModelObjects.Add(statusItemPropDef);
        statusItemPropDef = documentStatusPropDef.AddItem("Действующий. Отменен в части",
                                                          "проставляется документам одновременно со статусом \"Действующий\" и, тем у которых дата отмены в части наступила. Особенности применения документа указываются в \"Примечания\"");
        // The fifth and last status item. Document status has five items in total and is bound
        // directly to the concept.
        newModelObjects.Add(statusItemPropDef);

        //Степень гармонизации
        var harmonizationDegreePropDef = (IEnumStringPropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.HarmonizationDegreeId, documentsPropDefGroup,
                                                                                                   PropertyDefinitionType.EnumString,
                                                                                                "Степень гармонизации", ArbitraryAttributeNames.ArbitraryAttributePrefix+"HarmonizationDegree");
        // Harmonization degree is a second EnumString definition with three items. It is not bound
        // to the concept directly and serves only as the first mandatory column of the
        // degree-of-compliance table.
        newModelObjects.Add(harmonizationDegreePropDef);

        //Элементы перечислимого
        statusItemPropDef = harmonizationDegreePropDef.AddItem("Идентичен (IDT)", "гармонизированный стандарт, идентичный по содержанию и форме представления");
        newModelObjects.Add(statusItemPropDef);
        statusItemPropDef = harmonizationDegreePropDef.AddItem("Модифицирован (MOD)", "гармонизированный стандарт, имеющий технические отклонения и/или различия по форме представления, которые регламентированы на международном уровне");
        newModelObjects.Add(statusItemPropDef);
        statusItemPropDef = harmonizationDegreePropDef.AddItem("Неэквивалентен (NEQ)", "стандарт, разработанный на основе международного, регионального или стандартов иностранного государства, имеющий не идентифицированные технические отклонения и/или различия по форме представления");
        // Each harmonization item name carries a three-letter code in parentheses as part of the
        // same string.
        newModelObjects.Add(statusItemPropDef);

        //Степень соответствия стандарта
        var degreeComplianceStandardPropDef = (ITablePropertyDefinition) registryPropDef.CreatePropertyDefinition(Definitions.DegreeComplianceStandardId, documentsPropDefGroup,
                                                                                                           PropertyDefinitionType.Table,
                                                                                         "Степень соответствия стандарта", ArbitraryAttributeNames.ArbitraryAttributePrefix+"DegreeComplianceStandard");
        // This table gets three columns: harmonization degree and compliance document, both marked
        // mandatory, and the shared Note, whose mandatory flag is left unset.
        degreeComplianceStandardPropDef.Description = "Степень соответствия национальных стандартов и предварительных национальных стандартов международным, региональным стандартам или стандартам иностранных государств";
        newModelObjects.Add(degreeComplianceStandardPropDef);

        //Сформируем колонки из имеющихся строковых и объектных свойств
        var harmonDegreePropSource = degreeComplianceStandardPropDef.CreatePropertySource(harmonizationDegreePropDef);
        // As in the replacement-documents table, the column is looked up by its source immediately
        // after the source is created, then flagged mandatory.
        newModelObjects.Add(harmonDegreePropSource);
        degreeComplianceStandardPropDef.GetTablePropertyDefinitionColumn(harmonDegreePropSource).IsMandatory = true;

        var compliDocPropSource = degreeComplianceStandardPropDef.CreatePropertySource(complianceDocumentPropDef);
        newModelObjects.Add(compliDocPropSource);
        degreeComplianceStandardPropDef.GetTablePropertyDefinitionColumn(compliDocPropSource).IsMandatory = true;

        //Примечание
        var notePropDef = registryPropDef.Note;
        // Note is an existing registry definition rather than one created here. The definition
        // itself is therefore not appended to the result; only the new column source is.
        var notePropSource = degreeComplianceStandardPropDef.CreatePropertySource(notePropDef);
        // No IsMandatory assignment follows, unlike the two columns before it.
        newModelObjects.Add(notePropSource);

        //Порядок применения документа
        var procedureApplicationDocumentPropDef = (ITablePropertyDefinition)registryPropDef.CreatePropertyDefinition(Definitions.ProcedureApplicationDocumentId,
                                                                                        documentsPropDefGroup, PropertyDefinitionType.Table,
                                                                                "Порядок применения документа", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ProcedureApplicationDocument");
        // This table receives eight column sources in this order of creation: change number,
        // change type, approving document, change/revision date, start date, finish date,
        // acceptance/approval date and note. None of them is marked mandatory.
        procedureApplicationDocumentPropDef.Description = "Уточняющая информация о статусе и особенностях применения документа, об изменениях в документе";
        newModelObjects.Add(procedureApplicationDocumentPropDef);

        //Сформируем колонки из имеющихся строковых и объектных свойств
        var changeNumberPropSource = procedureApplicationDocumentPropDef.CreatePropertySource(changeNumberPropDef);
        newModelObjects.Add(changeNumberPropSource);

        // Change type, created near the top with its four items, becomes a column here. This is
        // its only link to the concept in this method.
        var changeTypePropSource = procedureApplicationDocumentPropDef.CreatePropertySource(changeTypePropDef);
        newModelObjects.Add(changeTypePropSource);

        // The approving document is created between column sources because it is needed only here.
        // It must still exist before CreatePropertySource receives it, and it is not bound to the
        // concept directly.
        var approvedDocumentPropDef = registryPropDef.CreatePropertyDefinition(Definitions.ApprovedDocumentId, documentsPropDefGroup, PropertyDefinitionType.String,
                                                                               "Утверждающий, согласующий документ", ArbitraryAttributeNames.ArbitraryAttributePrefix+"ApprovedDocument");
        newModelObjects.Add(approvedDocumentPropDef);
        var approvedDocumentPropSource = procedureApplicationDocumentPropDef.CreatePropertySource(approvedDocumentPropDef);
        newModelObjects.Add(approvedDocumentPropSource);

        // The three dates below are the same definitions that are also bound to the concept at the
        // end, so each date is reachable both directly and through this table.
        var changeRevisionDatePropSource = procedureApplicationDocumentPropDef.CreatePropertySource(changeRevisionDatePropDef);
        newModelObjects.Add(changeRevisionDatePropSource);

        var startDatePropSource = procedureApplicationDocumentPropDef.CreatePropertySource(startDatePropDef);
        newModelObjects.Add(startDatePropSource);

        var finishDatePropSource = procedureApplicationDocumentPropDef.CreatePropertySource(finishDatePropDef);
        newModelObjects.Add(finishDatePropSource);

        var acceptanceApprovalDatePropSource = procedureApplicationDocumentPropDef.CreatePropertySource(acceptanceApprovalDatePropDef);
        newModelObjects.Add(acceptanceApprovalDatePropSource);

        // A second source for Note is created for this table instead of reusing notePropSource, so
        // the Note definition ends up behind two separate column sources.
        var notePropSource2 = procedureApplicationDocumentPropDef.CreatePropertySource(notePropDef);
        newModelObjects.Add(notePropSource2);

        //Индекс документа
        var documentIndexPropDef = (IEnumPropertyDefinition)registryPropDef.CreatePropertyDefinition(Definitions.DocumentIndexId, documentsPropDefGroup,
                                                                                                     PropertyDefinitionType.Enum,
                                                                                                 "Индекс документа", ArbitraryAttributeNames.ArbitraryAttributePrefix+"DocumentIndex");
        // Document index is a plain enum holding 112 items: 66 Latin-script designations followed
        // by 46 Cyrillic ones. Each item is appended to the result right after it is added.
        newModelObjects.Add(documentIndexPropDef);

        // Элементы перечислимого
        enumItemPropDef = documentIndexPropDef.AddItem("AACP");
        // The Latin-script block runs from AACP through UIC, 66 items, all added through the same
        // reused item variable.
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AAP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AAR");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AASTP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ACI");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AECTP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AEDP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AEP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AFNOR");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AGMA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AIA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AJP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ANSI");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AOAC");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AOP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("API");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AQAP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ARMP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ASCE");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ASHRAE");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ASME");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ASSE");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ASTM");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ASQ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ATP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ADatP");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AWS");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("AWWA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("BSI");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("CAC/GL");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("CEA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("DIN");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("DIN EN ISO");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("DIN ISO");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("EIA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("EN");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("GB");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("GB/T");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("GEIA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("GPC");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("IAS");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ICC");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("IEC");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("IEEE");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("IFRS");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("IPC");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("IS");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ISA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ISO");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ITU");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("JIS");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("JSA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("MIL");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("NACE");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("NEMA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("NFPA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("NIST");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("OENORM");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("RS");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("SAE");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("STANAG");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("TCO");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("TCVN");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("TIA");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("UL");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("UIC");
        newModelObjects.Add(enumItemPropDef);
        
        //Кириллица
        enumItemPropDef = documentIndexPropDef.AddItem("АТК");
        // The Cyrillic block continues with the same enum and variable. Some designations, such as
        // ISO and ИСО, appear in both scripts as distinct items.
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ EN");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ ISO");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ МЭК");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ИСО");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ИСО/ТО");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ИСО/ТС");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ИСО/ТУ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ИСО/МЭК");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ИСО/МЭК ТО");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ЕН");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р ЕН ИСО");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ Р МЭК");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ГОСТ РВ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ДСТУ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ИСО");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("КМС");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("МИ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("МУ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("МЭК");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("МСФО (IAS)");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("МСФО (IFRS)");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ОК");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ОСТ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ПМГ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ПНД В");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ПНД Ф Т");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ПОТ Р М");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ПОТ Р О");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ПР");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("Р");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("РД");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("РМГ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("РСТ РСФСР");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("РТМ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("СанПиН");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("СНиП");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("СП");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("СТБ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("СТО");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("СТП");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("СТ РК");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ТУ");
        newModelObjects.Add(enumItemPropDef);
        enumItemPropDef = documentIndexPropDef.AddItem("ФЗ");
        // ФЗ is the 112th and last document-index item.
        newModelObjects.Add(enumItemPropDef);

        //Создание источников свойств и связывание с общим реестром концепта
        CreateConceptPropertySource(documentConcept, documentClassPropDef, newModelObjects).IsDynamic = true;
        // Each call receives the concept, the definition and the result list, and every returned
        // source has IsDynamic set to true. Twenty definitions are bound in this block. The seven
        // definitions that exist only as table columns are not bound here: change type,
        // replaced-by/instead-of, replacing document, change number, compliance document,
        // harmonization degree and approving document.
        CreateConceptPropertySource(documentConcept, numberDesignationDocumentPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, kgsGroupPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, mksCodePropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, oksCodePropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, approvingAuthorityPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, publicationInfoPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, developerDocumentPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, approvedPropDef, newModelObjects).IsDynamic = true;
        // The start and finish dates from the common group are bound here alongside the
        // documents-group definitions. The group a definition belongs to does not decide whether
        // it is bound.
        CreateConceptPropertySource(documentConcept, startDatePropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, finishDatePropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, changeRevisionDatePropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, acceptanceApprovalDatePropDef, newModelObjects).IsDynamic = true;
        // Tables are bound as whole properties. The column definitions inside them are reached
        // through the table, not through concept sources of their own.
        CreateConceptPropertySource(documentConcept, replacementDocumentsPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, applicationFeaturesPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, dsopBelongingPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, documentStatusPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, degreeComplianceStandardPropDef, newModelObjects).IsDynamic = true;
        CreateConceptPropertySource(documentConcept, procedureApplicationDocumentPropDef, newModelObjects).IsDynamic = true;
        // Document index is the last binding. Every binding runs after all definitions, items and
        // table columns are complete, so the objects they reference already exist.
        CreateConceptPropertySource(documentConcept, documentIndexPropDef, newModelObjects).IsDynamic = true;
        
        //Установим не персистентность перечисляемому свойству ВИД ДОКУМЕНТА 
        var propDef = registry.PropertyDefinitionsPackageRegistry.DocumentTypePropDef;
        // Document type is taken from the registry rather than created, yet it is still appended
        // so that the returned list includes it along with the items added to it below.
        newModelObjects.Add(propDef);
        // MakePersistent(false) is called on the definition's Data before any of the nine items is
        // added.
        propDef.Data.MakePersistent(false);
        
        // Nine items are added to the existing document-type enum. Nothing here checks or clears
        // items it may already hold.
        var itemPropDef = propDef.AddItem("Международно-правовой акт");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Нормативный правовой акт");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Нормативно-технический документ");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Локальный нормативный акт");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Разъяснение нормативных актов");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Организационно-распорядительный документ");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Рекомендации, методический документ");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Судебная практика");
        newModelObjects.Add(itemPropDef);
        itemPropDef = propDef.AddItem("Информационный, сопроводительный документ");
        // This is the ninth and last document-type item. After it, the list is returned with every
        // definition, item and column source this method made or changed.
        newModelObjects.Add(itemPropDef);
        
        //Возвращаем список новых свойств
        return newModelObjects;
    }
}
