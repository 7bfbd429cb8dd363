using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment
{
    /// <summary>
    /// Id элементов поставки
    /// </summary>
    public class DefinitionContainer
    {
        /// <summary>
        /// Значение атрибута "Запрещен к применению" 
        /// </summary>
        public static Guid ForbiddenApplicabilityValueId { get; } = new Guid("C17391C1-5AE1-48F8-904D-0C3C8CDB17FD");
        
        /// <summary>
        /// Значение атрибута "Ограниченно разрешен"
        /// </summary>
        public static Guid PartiallyAllowedApplicabilityValueId { get; } = new Guid("F7B0CAEE-0422-4A27-9052-0F5A19E750BF");
        
        /// <summary>
        /// Значение атрибута "Разрешен к применению"
        /// </summary>
        public static Guid AllowedApplicabilityValueId { get; } = new Guid("2A4979A7-603D-49D8-8F12-5DC160FAAB73");

        /// <summary>
        /// строковое значение атрибута "Разрешен к применению"
        /// </summary>
        public static string AllowedApplicabilityStr { get; } = "Разрешен к применению";
        
        /// <summary>
        /// строковое значение атрибута "Запрещен к применению"
        /// </summary>
        public static string ForbiddenApplicabilityStr { get; } = "Запрещен к применению";
        
        /// <summary>
        /// строковое значение атрибута "Ограниченно разрешен"
        /// </summary>
        public static string PartiallyAllowedApplicabilityStr { get; } = "Ограниченно разрешен";
        
        /// <summary>
        /// id атрибута "Наименование"
        /// </summary>
        public Guid NameId => new Guid("3B9B43E4-C0D6-429D-AC97-3944CB4D9EAB");

        /// <summary>
        /// id атрибута "Обозначение"
        /// </summary>
        public Guid DesignationId => new Guid("57BAC479-DFDF-450D-A20A-5256F309ACF9");

        /// <summary>
        /// id атрибута "Обозначение (обозначение К3Д)"
        /// </summary>
        public Guid DesignationKdId => new Guid("FB2E0A1B-82F7-4678-8F7D-1EA445424A76");

        /// <summary>
        /// id атрибута "Описание"
        /// </summary>
        public Guid DescriptionId => new Guid("6177DA9F-75C6-4961-8C5C-3B535FBDC2E6");

        /// <summary>
        /// id атрибута "Дата создания"
        /// </summary>
        public Guid DateOfCreationId => new Guid("524D2610-4B9A-490D-8D5E-48D3CBA72FC1");

        /// <summary>
        /// id атрибута "Дата последнего изменения"
        /// </summary>
        public Guid DateOfLastChangeId => new Guid("E0E660B9-DF0C-4BE0-9F8B-A32D695FFDEE");

        /// <summary>
        /// id атрибута "Создал"
        /// </summary>
        public Guid CreatorId => new Guid("B7E088C7-AF84-418C-9C39-DA4323D22880");

        /// <summary>
        /// id атрибута "Изменил"
        /// </summary>
        public Guid EditorId => new Guid("36428ED9-B5BC-4E74-ACE0-D844CC24FD18");

        /// <summary>
        /// id атрибута "Тип документа"
        /// </summary>
        public Guid DocumentTypeId => new Guid("53EF916B-F800-4A82-832F-4FD2F2D14B39");

        /// <summary>
        /// id атрибута "Размер"
        /// </summary>
        public Guid SizeId => new Guid("D834D8A7-1122-4193-8C4A-DED6886554F2");

        /// <summary>
        /// id атрибута "Основной рисунок/иконка"
        /// </summary>
        public Guid PictureId => new Guid("46E57DF0-8DEB-49EC-85EF-D2926357E8B6");

        /// <summary>
        /// id атрибута "Основной рисунок/иконка 2"
        /// </summary>
        public Guid Picture2Id => new Guid("65571677-8DA0-47AA-8F9A-591A5679EEE0");

        /// <summary>
        /// id атрибута "Дополнительный рисунок/иконка"
        /// </summary>
        public Guid Picture3Id => new Guid("7F67C6F3-4E81-465C-A879-351853822965");

        /// <summary>
        /// id атрибута "Библиотека.Код библиотеки"
        /// </summary>
        public Guid PartLibCodeId => new Guid("B9B06CAD-CB76-4C9D-B553-B44071E398D4");

        /// <summary>
        /// id атрибута "Библиотека.Расположение проги"
        /// </summary>
        public Guid PartLibLocationId => new Guid("AEAA0576-16E0-4C18-9D78-BC54295D984E");

        /// <summary>
        /// id атрибута "Библиотека.Метод таблицы"
        /// </summary>
        public Guid PartLibMethodLocationId => new Guid("3503FE4A-F224-4A7B-BE0F-F00E31F8D25A");

        /// <summary>
        /// id атрибута "Библиотека.Код фабрики"
        /// </summary>
        public Guid ElementFactoryCodeId => new Guid("FDFC312F-8E6C-4789-8C1E-083CDE794E89");

        /// <summary>
        /// id атрибута "Внешний объект.Категории элемента параметра"
        /// </summary>
        public Guid DynamicValueDimensionTypeId => new Guid("E0B85C39-A949-4066-A0DA-39DBB2A46E70");

        /// <summary>
        /// id атрибута "Внешний объект.Обозначение (обозначение К3Д)"
        /// </summary>
        public Guid DynamicValueDesignationK3dId => new Guid("9A391DE2-4AAF-4D82-8DA9-12E7738C2470");

        /// <summary>
        /// id атрибута "Библиотека.Масса (за одну штуку)"
        /// </summary>
        public Guid PartLibMassId => new Guid("A9D3C49C-B345-42A2-AF3E-ED9D1B5E2EAC");

        /// <summary>
        /// id атрибута "Библиотека.Класс детали"
        /// </summary>
        public Guid PartLibProductClassId => new Guid("CA84C3CC-331C-4DE7-BB71-8263F5D85389");

        /// <summary>
        /// id атрибута "Библиотека.Группа изделий"
        /// </summary>
        public Guid PartLibProductGroupId => new Guid("90951492-A6AA-4DA0-AB52-B2FBB91B1D7B");

        /// <summary>
        /// id атрибута "Библиотека.Обозначение, которым пользуется КД"
        /// </summary>
        public Guid PartLibDocDesignationId => new Guid("002AC465-181A-4D25-BE5C-A42A1B519822");

        /// <summary>
        /// id атрибута "Библиотека.Категории элемента параметра"
        /// </summary>
        public Guid PartLibDimensionTypeId => new Guid("B1950B9B-5135-4015-BC1D-9B7DE8375822");

        /// <summary>
        /// id атрибута "Спецификация.Тип раздела спецификации"
        /// </summary>
        public Guid PartLibSpcSectionId => new Guid("6B95BF38-1EFF-47E1-9FB1-67560F9FC11E");

        /// <summary>
        /// id атрибута "Спецификация.Тип подраздела спецификации"
        /// </summary>
        public Guid PartLibSpcSubSectionId => new Guid("179D595E-C69E-4CC3-B5D7-6D85B3420915");

        /// <summary>
        /// id атрибута "Спецификация.Тип вложенного раздела спецификации"
        /// </summary>
        public Guid PartLibSpcNestedSectionId => new Guid("A2CAC059-15A7-419D-895A-8A105AF07D80");

        /// <summary>
        /// id атрибута "Спецификация.Тип вложенного блока спецификации"
        /// </summary>
        public Guid PartLibSpcNestedBlockId => new Guid("388107CA-2F79-49F2-A519-A3833B2A9773");

        /// <summary>
        /// id атрибута "Спецификация.Тип дополнительного блока спецификации"
        /// </summary>
        public Guid PartLibSpcAdditionalBlockId => new Guid("3EF5AB56-008E-4E76-97DA-6783EE24AD3E");

        /// <summary>
        /// id атрибута "Спецификация.Имя раздела/подраздела спецификации"
        /// </summary>
        public Guid PartLibSpcSectionNameId => new Guid("258FB64F-60A4-4415-9EF7-41133350621E");

        /// <summary>
        /// id атрибута "Спецификация.Порядок вывода колонок"
        /// </summary>
        public Guid PartLibSpcColumnsId => new Guid("516CC75A-6491-452A-8C51-39627DFAB2E1");

        /// <summary>
        /// id атрибута "Спецификация.Режим добавления объекта"
        /// </summary>
        public Guid PartLibSpcObjectCreationModeId => new Guid("AC6EA8B9-B500-4AA7-A6C0-163F37BD1B65");

        /// <summary>
        /// id атрибута "Деталь.Вид"
        /// </summary>
        public Guid PartLibViewId => new Guid("C8A84518-CF36-41C6-B5D4-E395FCA69892");

        /// <summary>
        /// id атрибута "Деталь.Детализация"
        /// </summary>
        public Guid PartLibDetalizationId => new Guid("AF5FB711-A6DE-49F8-972F-76718A07019A");

        /// <summary>
        /// id атрибута "Деталь.Исполнение"
        /// </summary>
        public Guid PartLibConfigurationId => new Guid("F176111D-7243-4011-9806-8F449BD62772");

        /// <summary>
        /// id атрибута "Деталь.Обменный файл документа"
        /// </summary>
        public Guid PartLibExchangeFileId => new Guid("913F9295-B8D3-417C-A2CB-BBE0E685DB73");

        /// <summary>
        /// id атрибута "Деталь.Условие использования фрагмента"
        /// </summary>
        public Guid PartLibFragmentNameId => new Guid("345D80C6-A340-4BBC-9AFE-C79448954DA1");

        /// <summary>
        /// id атрибута "Деталь.Вычислительная модель прибора"
        /// </summary>
        public Guid PartLibInstrumentId => new Guid("7C1D104D-04F7-4DE8-86E4-F49244144CEF");

        /// <summary>
        /// id атрибута "Деталь.Показать оси"
        /// </summary>
        public Guid PartLibShowAxisId => new Guid("D47FD344-1475-4CC2-A6EE-752812D0C5A5");

        /// <summary>
        /// id атрибута "Деталь.Адрес URL (Интернет)"
        /// </summary>
        public Guid PartLibUrlId => new Guid("5C6FB4CB-A741-455C-B00A-F2F9CEC42DBF");

        /// <summary>
        /// id атрибута "Деталь.Код скрипта на языке C#"
        /// </summary>
        public Guid PartLibMethodBodyId => new Guid("CF020672-1287-4F9B-9311-5AA7F62B7365");

        /// <summary>
        /// id атрибута "Деталь.Тип оболочки представления документа"
        /// </summary>
        public Guid PartLibPresentationTypeId => new Guid("9B4746A8-FE2D-4C0F-863E-4488CF9FE93E");

        /// <summary>
        /// id атрибута "Деталь.Содержимое текста передачи"
        /// </summary>
        public Guid PartLibTransferMSourceContentId => new Guid("808AB1E2-67AB-4F9E-90BD-AD61FAC2DD4F");

        /// <summary>
        /// id атрибута "Деталь.Внешние переменные текста дл передачи"
        /// </summary>
        public Guid PartLibTransferMSourceExternalVariablesId => new Guid("31A6ACF4-C542-4097-994B-A32948FC2A9F");

        /// <summary>
        /// id атрибута "Горячая точка.Код атрибута"
        /// </summary>
        public Guid PartLibHotPointAttrCodeId => new Guid("60B4909C-BD9A-47D8-B489-92C47968CAC2");

        /// <summary>
        /// id атрибута "Горячая точка.Значение атрибута"
        /// </summary>
        public Guid PartLibHotPointAttrValueId => new Guid("20CAC8D2-81EC-4840-9B19-80FF75436324");

        /// <summary>
        /// id атрибута "Горячая точка.Подсказка для пользователя"
        /// </summary>
        public Guid PartLibHotPointHintId => new Guid("8EC3361F-2629-4C45-BFEB-BD6F4E9CFC8D");

        /// <summary>
        /// id атрибута "Горячая точка.Положительное направление по оси Х"
        /// </summary>
        public Guid PartLibHotPointKxId => new Guid("F25E8160-DCDE-4646-A815-2C76008769F3");

        /// <summary>
        /// id атрибута "Горячая точка.Положительное направление по оси Y"
        /// </summary>
        public Guid PartLibHotPointKyId => new Guid("F81FB6BA-70E4-4FA9-87D9-AE90110F9BA8");

        /// <summary>
        /// id атрибута "Горячая точка.Положительное направление по оси Z"
        /// </summary>
        public Guid PartLibHotPointKzId => new Guid("ABAC53EA-FC71-48D8-86F1-9B0AE5548768");

        /// <summary>
        /// id атрибута "Горячая точка.Наименование для табло"
        /// </summary>
        public Guid PartLibHotPointTitleId => new Guid("DCBDF338-0F06-47AC-850D-230641D6F1E0");

        /// <summary>
        /// id атрибута "Горячая точка.Индикатор видимости"
        /// </summary>
        public Guid PartLibHotPointVisibleId => new Guid("8EDEEC39-0320-405E-8D8E-24D4110B05F4");

        /// <summary>
        /// id атрибута "Горячая точка.Координата Х"
        /// </summary>
        public Guid PartLibHotPointXId => new Guid("AAF068A5-9AAB-4CE3-8417-20581A2AD0A8");

        /// <summary>
        /// id атрибута "Горячая точка.Координата Y"
        /// </summary>
        public Guid PartLibHotPointYId => new Guid("DDFF5025-EFCC-4915-A973-2AD3752DBA7A");

        /// <summary>
        /// id атрибута "Горячая точка.Координата Z"
        /// </summary>
        public Guid PartLibHotPointZId => new Guid("5BC41AFE-A0A9-4D73-903C-0A17B71AB2B4");

        /// <summary>
        /// id атрибута "Код"
        /// </summary>
        public Guid CodeId => new Guid("3B34CAC3-32CB-4512-B6DF-D44C8868107C");

        /// <summary>
        /// id атрибута "Применимость"
        /// </summary>
        public Guid ApplicabilityId => new Guid("FAA002E8-5247-4C1F-86C2-77A1EC11EA1E");

        /// <summary>
        /// id атрибута "Уникальный идентификатор"
        /// </summary>
        public Guid UniqueIdId => new Guid("3FD463B5-14C6-4AA0-9149-E81684C9AFD1");

        /// <summary>
        /// id атрибута "Код ОКП"
        /// </summary>
        public Guid OkpCodeId => new Guid("84611C4D-2271-496F-AA8F-AC4C983503ED");

        /// <summary>
        /// id атрибута "Код ОКПД 2"
        /// </summary>
        public Guid Okpd2CodeId => new Guid("0A8FDAD4-5393-4A5F-89A9-48184F3B3F17");

        /// <summary>
        /// id атрибута "Код ТН ВЭД"
        /// </summary>
        public Guid ProductNameInOrderId => new Guid("900A7C8E-85D7-435F-BBC6-EF2500F283D3");

        /// <summary>
        /// id атрибута "Тип поставочного документа"
        /// </summary>
        public Guid DeliveryDocumentTypeId => new Guid("F8CC0313-602F-47DC-8B19-CDC69C03E3C2");

        /// <summary>
        /// id атрибута "Страна происхождения"
        /// </summary>
        public Guid OriginPlaceId => new Guid("FF9B0E37-04BC-4331-973D-1B71912104A1");

        /// <summary>
        /// id атрибута "Вариант"
        /// </summary>
        public Guid VariantId => new Guid("2BD8B70F-2DD1-4037-B935-EB17C184E0DA");

        /// <summary>
        /// id атрибута "Вид по умолчанию"
        /// </summary>
        public Guid DefaultViewId => new Guid("FF8F7C35-879C-4DDF-884F-5B30BECBFF0D");
        
        /// <summary>
        /// id атрибута "Материал"
        /// </summary>
        public Guid PartLibMaterialLinkId => new Guid("6D5813D3-D414-4BEF-BDB9-7529BDBFFC45");

        /// <summary>
        /// id атрибута "Адрес электронной почты"
        /// </summary>
        public Guid EmailId => new Guid("F3999B5E-4065-48A1-8A5F-DB669461B7DC");
        
        /// <summary>
        /// id атрибута "Адрес сайта в интернет"
        /// </summary>
        public Guid WebSiteId => new Guid("7F82ED39-47B3-43DF-8F9C-AD25C9EEB6DA");

        /// <summary>
        /// id атрибута "Адрес организации"
        /// </summary>
        public Guid AddressId => new Guid("112939E8-1C85-4B83-A571-3082A3E29C62");
        
        /// <summary>
        /// id атрибута "Полное наименование организации"
        /// </summary>
        public Guid FullOrgNameId => new Guid("AF78A5DA-E5CC-43BC-9F6A-6F3DF11A479E");

        /// <summary>
        /// id атрибута "Телефон"
        /// </summary>
        public Guid PhoneId => new Guid("28D7D2F3-C4F5-456F-9065-71793E8D5AC7");

        /// <summary>
        /// id атрибута "Факс"
        /// </summary>
        public Guid FaxId => new Guid("CCC7548C-ADF2-4067-91DD-EBD7DF7F10B5");

        /// <summary>
        /// id атрибута "Логотип"
        /// </summary>
        public Guid LogoId => new Guid("8FB68589-F7BC-4A8E-BC2F-B7D0EDBCA2AE");

        /// <summary>
        /// id атрибута "Производитель"
        /// </summary>
        public Guid ProductManufacturerLinkId => new Guid("951751CE-5601-4167-B761-E068F2755798");

        /// <summary>
        /// id атрибута "Шаблон настроек объекта спецификации"
        /// </summary>
        public Guid SpecificationObjectSettingsTemplateId => new Guid("9BE7093D-7813-4EDC-8A51-573A7626EABA");

        /// <summary>
        ///  id атрибута "Состоит_из"
        /// </summary>
        public Guid ConsistOfLinkId => new Guid("1F210179-4DB0-4C0B-A6C6-439666D7F3C3");

        /// <summary>
        /// id атрибута "Обозначение К3Д"
        /// </summary>
        public Guid DesignationK3DId => new Guid("6E85E1D3-BE2A-49D8-B7BC-6022498662FC");

        /// <summary>
        /// id атрибута "Обозначение для системы SmartPLM"
        /// </summary>
        public Guid DesignationSwId => new Guid("84E4CEDB-7A31-48B8-BEF4-66EC7147429A");

        /// <summary>
        /// id атрибута "Библиотека ИСУП/1С:ERP" 
        /// </summary>
        public Guid Library1CId => new Guid("578E7404-477A-439E-9707-F01BE827F68F");

        /// <summary>
        /// id атрибута "Код ИСУП/1С:ERP"
        /// </summary>
        public Guid Code1СId => new Guid("9BF5F933-8011-4E7F-BF39-4E3AAEAFA130");

        /// <summary>
        /// id атрибута "Наименование ИСУП/1С:ERP"
        /// </summary>
        public Guid Name1СId => new Guid("0BD732EC-A72B-4B93-82AE-8957D5A1EA81");
        
        /// <summary>
        /// id атрибута "Параметры имени блока"
        /// </summary>
        public Guid ExternalObjectsParamsId => new Guid("7247D519-02B5-487D-A542-EC3AC5B0ECDA");
        
        /// <summary>
        /// id атрибута "Место хранения Loodsman"
        /// </summary>
        public Guid ExternalObjectsLocationId => new Guid("82AC89E7-BEFC-4368-8B6F-C6CC2BD5E233");
        
        /// <summary>
        /// id атрибута "Наименование Loodsman"
        /// </summary>
        public Guid LoodsmanNameId => new Guid("F131E586-6456-46F4-B931-EA3C24B40E0A");
        
        /// <summary>
        /// id атрибута "Вложение объекта Loodsman"
        /// </summary>
        public Guid LoodsmanObjectId => new Guid("139272B0-7AAB-4FE1-B757-C4B04A096208");
        
        /// <summary>
        /// id атрибута "Версия Loodsman"
        /// </summary>
        public Guid LoodsmanVersionId => new Guid("2A95F2D6-C67D-4516-9B41-F4D78B116ED1");
        
        /// <summary>
        /// id атрибута "Тип Loodsman"
        /// </summary>
        public Guid LoodsmanTypeId => new Guid("64EF1BD6-DD55-49B4-BF93-C7C0E8EC2D9F");
        
        /// <summary>
        /// id атрибута "Глоабальный ID Loodsman"
        /// </summary>
        public Guid LoodsmanNumericIDId => new Guid("85AD19D8-EA42-4B45-A508-69932A5F862B");
        
        /// <summary>
        /// id атрибута "Количество в спецификации"
        /// </summary>
        public Guid QuantityId => new Guid("09A624BB-6718-447E-827E-43D2A3B2F55F");

        /// <summary>
        /// id атрибута "Разрезать на отдельные секции"
        /// </summary>
        public Guid CutIntoSectionsId => new Guid("C6BEE20D-E6EB-4E9F-886B-283BE68C8F52");
        
        /// <summary>
        /// id атрибута "Таблица привязок документов в Loodsman"
        /// </summary>
        public Guid LoodsmanSrcDocsTableId => new Guid("1FBAA4F6-60B0-4152-AA73-07774E1399A8");
        
        /// <summary>
        /// id атрибута "Наименование документа Loodsman"
        /// </summary>
        public Guid LoodsmanDocNameId => new Guid("B7BC51EE-6CA4-4B7A-AD32-EC82C80C1038");

        /// <summary>
        /// id атрибута "Адрес постоянной регистрации"
        /// </summary> 
        public Guid PermanentRegistrationAddressId = new Guid("A7091098-5D1D-411A-8841-F967F4257494");

        /// <summary>
        /// id атрибута "Адрес фактического проживания"
        /// </summary>
        public Guid ActualResidenceAddressId = new Guid("FC84042D-B36D-4A5F-B383-B9BD85CA80D2");

        /// <summary>
        /// id атрибута "Адрес электронной почты"
        /// </summary>
        public Guid EmailAddressId = new Guid("CCA34198-582D-4690-B61E-4C428C4AF101");

        /// <summary>
        /// id атрибута "Вид адреса электронной почты"
        /// </summary>
        public Guid EmailTypeId = new Guid("7113DBAE-605F-4F54-B001-888BAB4D4AF8");
        
        /// <summary>
        /// id атрибута "Водительское удостоверение"
        /// </summary>
        public Guid DriverLicenseId = new Guid("7EE2E364-4C48-49A6-867C-85756688966D");

        /// <summary>
        /// id атрибута "Гражданство"
        /// </summary>
        public Guid CitizenshipId = new Guid("565FBE4F-128A-4FD2-A6D9-D6770BDB6803");

        /// <summary>
        /// id атрибута "Дата Выдачи"
        /// </summary>
        public Guid IssueDateId = new Guid("049A322F-AD5B-4235-BE4B-24369674D8BA");

        /// <summary>
        /// id атрибута "Дата постоянной регистрации"
        /// </summary>
        public Guid PermanentRegistrationDateId = new Guid("A3B5DF98-3976-4277-B513-36D6BDD3DB69");

        /// <summary>
        /// id атрибута "Дата рожд"
        /// </summary>
        public Guid BirthDateId = new Guid("50D355C5-BD6C-4297-9C38-A52BE3832B50");

        /// <summary>
        /// id атрибута "Действителен с"
        /// </summary>
        public Guid ValidFromId = new Guid("4C9A14EA-70DB-4CEB-9857-7D5BEB7987FD");
        
        /// <summary>
        /// id атрибута "Вид документа, удостоверяющего личность"
        /// </summary>
        public Guid IdentityDocumentTypeId = new Guid("A70DB2C8-363A-49CE-84B1-85C21393C870");

        /// <summary>
        /// id атрибута "ФИО"
        /// </summary>
        public Guid PersonNameId = new Guid("64E1ABD9-325B-4164-9331-F1D00465042B");

        /// <summary>
        /// id атрибута "ИНН/серия и номер"
        /// </summary>
        public Guid InnSeriesNumberId = new Guid("A83BC2CB-1F4E-4278-BA96-64BAC24397F6");

        /// <summary>
        /// id атрибута "Кем выдан"
        /// </summary>
        public Guid WhomIssuedId = new Guid("F45B30D9-73B3-4852-AAB2-40323C9B2F0E");

        /// <summary>
        /// id атрибута "Код подразделения"
        /// </summary>
        public Guid SubdivisionCodeId = new Guid("473E9E5B-5A7D-423A-9C87-8276F0B624FB");

        /// <summary>
        /// id атрибута "Контактный телефон 1"
        /// </summary>
        public Guid ContactTypeId = new Guid("4BA5D502-471A-424C-B644-61390429DD19");

        /// <summary>
        /// id атрибута "Место рождения"
        /// </summary>
        public Guid BirthPlaceId = new Guid("1320CED1-5B46-4C2F-A306-35491CEBAB7A");

        /// <summary>
        /// id атрибута "Образование"
        /// </summary>
        public Guid EducationId = new Guid("96399775-E99A-4670-9048-71505FEED4BE");

        /// <summary>
        /// id атрибута "Отчество"
        /// </summary>
        public Guid PatronymicNameId = new Guid("A57B629E-78ED-4447-92BA-FDB6F68AE502");

        /// <summary>
        /// id атрибута "Пол"
        /// </summary>
        public Guid SexId = new Guid("41D078F7-73B1-4622-A3EA-0F9ADEF3F075");

        /// <summary>
        /// id атрибута "Полис"
        /// </summary>
        public Guid MedicalInsurancePolicyId = new Guid("060D1D75-AE19-4DF2-8E5B-ABA093345457");

        /// <summary>
        /// id атрибута "Семейное положение"
        /// </summary>
        public Guid CivilStatusId = new Guid("EC81AA34-3199-4FB5-9F15-F6C1C573BB91");

        /// <summary>
        /// id атрибута "Серия и номер"
        /// </summary>
        public Guid SeriesNumberId = new Guid("CFED7AED-1CBF-43A3-BC57-1BC4ACD5537E");

        /// <summary>
        /// id атрибута "СНИЛС"
        /// </summary>
        public Guid SnilsId = new Guid("F1BE0F83-9E21-40DB-9AB3-285F080544BE");

        /// <summary>
        /// id атрибута "Срок действия"
        /// </summary>
        public Guid ValidityId = new Guid("9FE009E5-7554-4EC9-9093-B36F3844A1F3");

        /// <summary>
        /// id атрибута "Ученая степень и звание"
        /// </summary>
        public Guid ScientificDegreeRankId = new Guid("3341410B-043D-4100-BFD3-04C2FFAEF6ED");

        /// <summary>
        /// id атрибута "Фамилия Имя Отчество"
        /// </summary>
        public Guid FullNameId = new Guid("EDC017EF-58B7-4CF0-82FD-F7E94CBCF770");

        /// <summary>
        /// id атрибута "Фамилия"
        /// </summary>
        public Guid SurnameId = new Guid("ACB3A716-B275-4FB7-A07C-7EA37E8EFDBD");

        /// <summary>
        /// id атрибута "Фото"
        /// </summary>
        public Guid PhotoId = new Guid("A3CB0EE5-8FD4-4073-91AA-E3FCDF5BFD3E");

        /// <summary>
        /// id атрибута "Документ, удостоверяющий личность"
        /// </summary>
        public Guid IdentityDocumentId = new Guid("4DF19C57-1BD1-4861-8619-D0CD87DA005B");

        /// <summary>
        /// id атрибута "Доп. инфо об изменении персональных данных"
        /// </summary>
        public Guid InformationChangingNameId = new Guid("6C6705B1-DCE6-47C5-8430-AF6BF83E9BF2");

        /// <summary>
        /// id атрибута "Контактный телефон"
        /// </summary>
        public Guid ContactPhoneId = new Guid("54DF58BE-5CBF-46FC-9695-1926EAA5572F");

        /// <summary>
        /// id атрибута "Параметр"
        /// </summary>
        public Guid ParameterId = new Guid("EB65335A-EF2D-4B3E-9DBF-AD586BABDD42");

        /// <summary>
        /// id атрибута "Европейский артикул"
        /// </summary>
        public Guid EuropeanArticleNumberId = new Guid("3D4E3099-F266-4043-A833-5682D3759753");

        /// <summary>
        /// id атрибута "Артикул"
        /// </summary>
        public Guid ArticleNumberId = new Guid("1A84B4F6-D619-43CF-BCE1-CFF93004A948");

        /// <summary>
        /// id атрибута "Высота"
        /// </summary>
        public Guid HeightId = new Guid("4D451E3E-0BAF-46EA-9BFF-901B37784E46");

        /// <summary>
        /// id атрибута "Высота в упаковке"
        /// </summary>
        public Guid PackingHeightId = new Guid("D9175D9E-8DE8-454F-8EEF-C6A99B2954FD");

        /// <summary>
        /// id атрибута "Гарантийный срок"
        /// </summary>
        public Guid GuaranteePeriodId = new Guid("330EDE99-8501-4FD7-8DF2-1BC7E2B826FF");

        /// <summary>
        /// id атрибута "Глубина"
        /// </summary>
        public Guid DepthId = new Guid("72584E82-14D7-4D2A-B765-82E89CB820B4");

        /// <summary>
        /// id атрибута "Дата производства"
        /// </summary>
        public Guid ProductionDateId = new Guid("86FE826F-66FE-49E3-9AA7-8AC13538A7C3");

        /// <summary>
        /// id атрибута "Длина"
        /// </summary>
        public Guid LengthId = new Guid("0103D8F3-E7B7-4A83-BA96-B139B5D1E7A1");

        /// <summary>
        /// id атрибута "Длина в упаковке"
        /// </summary>
        public Guid PackageLengthId = new Guid("A5914DD8-B3CD-406F-BC1D-1448337C5232");

        /// <summary>
        /// id атрибута "Код производителя"
        /// </summary>
        public Guid ManufacturerCodeId = new Guid("B74F3A9A-B2C8-4D2E-BD9E-0475696F6564");

        /// <summary>
        /// id атрибута "Комплектность"
        /// </summary>
        public Guid CompleteSetId = new Guid("585FF885-F178-4BC5-A174-1F8750C258D8");

        /// <summary>
        /// id атрибута "Масса брутто"
        /// </summary>
        public Guid GrossMassId = new Guid("6F42F327-A760-4500-AB1C-239622A7E8C1");

        /// <summary>
        /// id атрибута "Масса нетто"
        /// </summary>
        public Guid NetMassId = new Guid("9FFB8E92-2093-4BEA-8D17-EF2087981630");

        /// <summary>
        /// id атрибута "Наименование модели"
        /// </summary>
        public Guid ModelNameId = new Guid("A364E9B8-5209-4694-9774-A2EDE382600A");

        /// <summary>
        /// id атрибута "НДС" 
        /// </summary>
        public Guid ValueAddedTaxId = new Guid("DDA03419-C454-49BE-867D-B1549EEB9616");

        /// <summary>
        /// id атрибута "Объем"
        /// </summary>
        public Guid VolumeId = new Guid("D7498834-555E-41CC-A245-10A573CB1294");

        /// <summary>
        /// id атрибута "Производитель"
        /// </summary>
        public Guid ManufacturerId = new Guid("70D6A652-AED5-4438-9496-CF1313100A8E");

        /// <summary>
        /// id атрибута "Серия"
        /// </summary>
        public Guid SeriesId = new Guid("CFE5CC02-0405-4011-BE55-E831B19A5EB6");

        /// <summary>
        /// id атрибута "Срок годности"
        /// </summary>
        public Guid ExpirationDateId = new Guid("4C706B94-FF5E-47E7-9FBC-CCFDD15C3B49");

        /// <summary>
        /// id атрибута "Срок службы"
        /// </summary>
        public Guid ServiceLifeId = new Guid("AF8492A0-3762-4731-ACA8-3968FB479AB2");

        /// <summary>
        /// id атрибута "Страна производства"
        /// </summary>
        public Guid CountryManufacturerId = new Guid("786350D2-E07D-4114-BFF2-E548F9553EA4");

        /// <summary>
        /// id атрибута "Температура хранения"
        /// </summary>
        public Guid StorageTemperatureId = new Guid("F84ACB3E-1170-4419-A20A-95CF0A8DB6E1");

        /// <summary>
        /// id атрибута "Цвет"
        /// </summary>
        public Guid ColourId = new Guid("0E9F6C72-309E-4B08-A170-A067D22F8393");

        /// <summary>
        /// id атрибута "Цена"
        /// </summary>
        public Guid PriceId = new Guid("DFEC416E-D39A-47A6-8FB9-DC23EAA30459");

        /// <summary>
        /// id атрибута "Ширина"
        /// </summary>
        public Guid WidthId = new Guid("A710CE08-1965-46F6-9D35-D91EC8C2337A");

        /// <summary>
        /// id атрибута "Ширина в упаковке"
        /// </summary>
        public Guid PackingWidthId = new Guid("A5AB4B45-4B45-48BB-B707-841169564F24");

        /// <summary>
        /// id атрибута "Штрих-код"
        /// </summary>
        public Guid BarcodeId = new Guid("54E7A3A4-4943-4946-91D9-0C1FDACFF4BA");

        /// <summary>
        /// id атрибута "Примечание"
        /// </summary>
        public Guid NoteId = new Guid("0F10092F-6D38-4DAF-9821-FD71AA03CD1A");

        /// <summary>
        /// id атрибута "Дистрибьютор"
        /// </summary>
        public Guid DistributorId = new Guid("BEF103D7-BF58-41CE-A543-4C725A99ECB8");

        /// <summary>
        /// id атрибута "Класс документа"
        /// </summary>
        public Guid DocumentClassId = new Guid("733B440B-A56E-48F1-A9C5-A56392A4F543");

        /// <summary>
        /// id атрибута "Обозначение документа"
        /// </summary>
        public Guid NumberDesignationDocumentId = new Guid("2E3D95DF-438F-4F61-A59F-093419B3E6E7");

        /// <summary>
        /// id атрибута "Характер изменения"
        /// </summary>
        public Guid ChangeTypeId = new Guid("A9462DF4-1DD9-4782-8A8B-FBE06B8DC6CE");

        /// <summary>
        /// id атрибута "Код государственного контракта"
        /// </summary>
        public Guid KgsGroupId = new Guid("BDD0246C-91F5-4254-B04D-EEA63CDA48D3");

        /// <summary>
        /// id атрибута "Код МКС"
        /// </summary>
        public Guid MksCodeId = new Guid("465AB36B-8F5C-42F6-A1C9-5216D16A6D58");

        /// <summary>
        /// id атрибута "Код ОКС"
        /// </summary>
        public Guid OksCodeId = new Guid("8B9DE8A5-EFBC-454C-AFCC-13CDC8BC9772");

        /// <summary>
        /// id атрибута "Согласующий орган"
        /// </summary>
        public Guid ApprovingAuthorityId = new Guid("7F3A1E98-95E2-42C9-86F0-0F9CE58B73FC");

        /// <summary>
        /// id атрибута "Сведения об опубликовании"
        /// </summary>
        public Guid PublicationInfoId = new Guid("72B63D92-C4D7-48B4-A55B-6AAAC1A26722");

        /// <summary>
        /// id атрибута "Разработчик документа"
        /// </summary>
        public Guid DeveloperDocumentId = new Guid("4280A524-AE5F-4F15-9F7C-8B3137153B5A");

        /// <summary>
        /// id атрибута "Утвержден"
        /// </summary>
        public Guid ApprovedId = new Guid("F5603901-3B48-4A29-9E17-53093FB25441");

        /// <summary>
        /// id атрибута "Дата создания"
        /// </summary>
        public Guid StartDateId = new Guid("A4080926-4585-41A9-82DC-3BD41B68819E");

        /// <summary>
        /// id атрибута "Дата окончания"
        /// </summary>
        public Guid FinishDateId = new Guid("0C8881E6-B84E-4F6B-92C8-2D835491D9E0");

        /// <summary>
        /// id атрибута "Дата изменения ревизии"
        /// </summary>
        public Guid ChangeRevisionDateId = new Guid("8702FA1D-7E81-4ECE-9189-FD9772FDCC6B");

        /// <summary>
        /// id атрибута "Дата согласования и утверждения"
        /// </summary>
        public Guid AcceptanceApprovalDateId = new Guid("87883A3C-FE65-4C45-8DD7-78BD1CC0A45C");

        /// <summary>
        /// id атрибута "Нормоконтроль"
        /// </summary>
        public Guid ComplianceDocumentId = new Guid("B4B9CAB2-A866-4876-936B-8C03B8C21F91");

        /// <summary>
        /// id атрибута "Заменен на взамен"
        /// </summary>
        public Guid ReplacedByInsteadOfId = new Guid("62E61DE4-442D-4054-A9F3-1030274B8F4C");

        /// <summary>
        /// id атрибута "Документ замены"
        /// </summary>
        public Guid ReplacementDocumentId = new Guid("E2213B94-31D6-430C-8624-80D14C23C2CC");

        /// <summary>
        /// id атрибута "Документы замены"
        /// </summary>
        public Guid ReplacementDocumentsId = new Guid("4E68A8F8-289A-42EA-8260-CF1D90629D9E");

        /// <summary>
        /// id атрибута "Номер изменения"
        /// </summary>
        public Guid ChangeNumberId = new Guid("D5A0B8D0-3639-402F-88F4-76DC3460E383");

        /// <summary>
        /// id атрибута "Применяемость"
        /// </summary>
        public Guid ApplicationFeaturesId = new Guid("64EE401F-5F0B-424B-BF81-4ABEFCE16F17");

        /// <summary>
        /// id атрибута "Принадлежность к КЖ-ДСОП"
        /// </summary>
        public Guid DsopBelongingId = new Guid("66AF7DBD-01E4-474E-ABDD-160ADEA048F3");

        /// <summary>
        /// id атрибута "Состояние документа"
        /// </summary>
        public Guid DocumentStatusId = new Guid("BDBFEF4E-57D8-4795-AD2E-199BA37896E0");

        /// <summary>
        /// id атрибута "Степень гармонизации со стандартами"
        /// </summary>
        public Guid HarmonizationDegreeId = new Guid("5C53884D-8081-4F6E-8239-28DBE81F15FF");

        /// <summary>
        /// id атрибута "Степень соответствия стандарту"
        /// </summary>
        public Guid DegreeComplianceStandardId = new Guid("747804F1-F708-468E-9231-94B0F9D30BFB");

        /// <summary>
        /// id атрибута "Заявка на применение документа"
        /// </summary>
        public Guid ProcedureApplicationDocumentId = new Guid("4DC92E0B-3B26-4AE5-8BFF-12326D4C32B1");

        /// <summary>
        /// id атрибута "Утвержден документ"
        /// </summary>
        public Guid ApprovedDocumentId = new Guid("7CAF9BC9-2ADA-4908-864A-E6048A204F68");

        /// <summary>
        /// id атрибута "Индекс"
        /// </summary>
        public Guid DocumentIndexId = new Guid("F284BCD7-6A6F-4FDC-B3E6-2F86CE3F7084");
        
        /// <summary>
        /// id атрибута "Документ Lsm.GUID"
        /// </summary>
        public Guid LoodsmanDocGuidId = new Guid("F284BCD7-6A6F-4FDC-B3E6-2F86CE3F7085");
        
        /// <summary>
        /// id атрибута "Документ Lsm.Ключевой атрибут"
        /// </summary>
        public Guid LoodsmanDocKeyAttrId = new Guid("F284BCD7-6A6F-4FDC-B3E6-2F86CE3F7086");
        
        /// <summary>
        /// id атрибута "Документ Lsm.Тип"
        /// </summary>
        public Guid LoodsmanDocTypeId = new Guid("F284BCD7-6A6F-4FDC-B3E6-2F86CE3F7087");
        
        /// <summary>
        /// id атрибута "Документ Lsm.Версия"
        /// </summary>
        public Guid LoodsmanDocVersionId = new Guid("F284BCD7-6A6F-4FDC-B3E6-2F86CE3F7088");
    }
}
