namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Indicates kinds of standard (well know) properties.
    /// </summary>
    public enum KnownPropertyDefinitionKind
    {
        /// <summary>
        /// Property <i>Name</i>.
        /// </summary>
        Name = 0,
        /// <summary>
        /// Property <i>Desccription</i>.
        /// </summary>
        Description = 1,
        /// <summary>
        /// Property <i>Designation</i>.
        /// </summary>
        Designation = 2,
        /// <summary>
        /// Property <i>Creation date</i>.
        /// </summary>
        CreationDate = 3,
        /// <summary>
        /// Property <i>Modification date</i>.
        /// </summary>
        ModificationDate = 4,
        /// <summary>
        /// Property <i>Type of an document</i>.
        /// </summary>
        DocumentType = 5,
        /// <summary>
        /// Property <i>Size of a file content</i>.
        /// </summary>
        FileSize = 6,
        /// <summary>
        /// Property <i>Code</i>.
        /// </summary>
        Code = 7,
        /// <summary>
        /// Property <i>Unique id</i>.
        /// </summary>
        UniqueId,
        /// <summary>
        /// Property <i>Применяемость изделия</i>.
        /// </summary>
        Applicability = 9,
        /// <summary>
        /// Property <i>Код</>.
        /// </summary>
        PartLibCode = 10,
        /// <summary>
        /// Property <i>Деталь</>.
        /// </summary>
        PartLibLocation = 11,
        /// <summary>
        /// Property <i>Метод</i>.
        /// </summary>
        PartLibMethodLocation = 12,
        /// <summary>
        /// Property <i>Масса</>.
        /// </summary>
        PartLibMass = 13,
        /// <summary>
        /// Property <i>Принадлежность</>.
        /// </summary>
        PartLibProductClass = 14,
        /// <summary>
        /// Property <i>Изображение</>.
        /// </summary>
        Picture = 15,
        /// <summary>
        /// Property <i>Документ</i>.
        /// </summary>
        PartLibDocDesignation = 16,
        /// <summary>
        /// Property <i>Тип размера</i>.
        /// </summary>
        PartLibDimensionType = 17,
        /// <summary>
        /// Property <i>Раздел ИСО</i>.
        /// </summary>
        PartLibSpcSection = 18,
        /// <summary>
        /// Property <i>Подраздел ИСО</i>.
        /// </summary>
        PartLibSpcSubSection = 19,
        /// <summary>
        /// Property <i>Вложенный раздел</i>.
        /// </summary>
        PartLibSpcNestedSection = 20,
        /// <summary>
        /// Property <i>Вложенный блок</i>.
        /// </summary>
        PartLibSpcNestedBlock = 21,
        /// <summary>
        /// Property <i>Дополнительный блок</i>.
        /// </summary>
        PartLibSpcAdditionalBlock = 22,
        /// <summary>
        /// Property <i>Имя раздела</i>.
        /// </summary>
        PartLibSpcSectionName = 23,
        /// <summary>
        /// Property <i>Количество столбцов</i>.
        /// </summary>
        PartLibSpcColumns = 24,
        /// <summary>
        /// Property <i>Вид по умолчанию</i>.
        /// </summary>
        PartLibView = 26,
        /// <summary>
        /// Property <i>Детализация</i>.
        /// </summary>
        PartLibDetalization = 27,
        /// <summary>
        /// Property <i>Имя фрагмента</i>.
        /// </summary>
        PartLibFragmentName = 28,
        /// <summary>
        /// Property <i>Инструмент</i>.
        /// </summary>
        PartLibInstrument = 29,
        /// <summary>
        /// Property <i>Показывать оси</i>.
        /// </summary>
        PartLibShowAxis = 30,
        /// <summary>
        /// Property <i>URL</i>.
        /// </summary>
        PartLibUrl = 31,
        /// <summary>
        /// Property <i>URL метода</i>.
        /// </summary>
        PartLibMethodBody = 32,
        /// <summary>
        /// Property <i>Вид изображения</i>.
        /// </summary>
        PartLibPresentationType = 33,
        /// <summary>
        /// Property <i>Код</i>.
        /// </summary>
        PartLibHotPointAttrCode = 35,
        /// <summary>
        /// Property <i>Значение</i>.
        /// </summary>
        PartLibHotPointAttrValue = 36,
        /// <summary>
        /// Property <i>Подсказка</i>.
        /// </summary>
        PartLibHotPointHint = 37,
        /// <summary>
        /// Property <i>Kx</i>.
        /// </summary>
        PartLibHotPointKx = 38,
        /// <summary>
        /// Property <i>Ky</i>.
        /// </summary>
        PartLibHotPointKy = 39,
        /// <summary>
        /// Property <i>Kz</i>.
        /// </summary>
        PartLibHotPointKz = 40,
        /// <summary>
        /// Property <i>Текст</i>.
        /// </summary>
        PartLibHotPointTitle = 41,
        /// <summary>
        /// Property <i>Видимость</i>.
        /// </summary>
        PartLibHotPointVisible = 42,
        /// <summary>
        /// Property <i>X</i>.
        /// </summary>
        PartLibHotPointX = 43,
        /// <summary>
        /// Property <i>Y</i>.
        /// </summary>
        PartLibHotPointY = 44,
        /// <summary>
        /// Property <i>Z</i>.
        /// </summary>
        PartLibHotPointZ = 45,
        /// <summary>
        /// Property <i>E-mail</i>.
        /// </summary>
        EMail = 46,
        /// <summary>
        /// Property <i>Страница WWW</i>.
        /// </summary>
        Website = 47,
        /// <summary>
        /// Property <i>Address</i>.
        /// </summary>
        Address = 48,
        /// <summary>
        /// Property <i>Logo</i>.
        /// </summary>
        Logo = 49,
        /// <summary>
        /// Property <i>Полное наименование организации</i>.
        /// </summary>
        FullOrgName = 50,
        /// <summary>
        /// Property <i>Phone</i>.
        /// </summary>
        Phone = 51,
        /// <summary>
        /// Property <i>Fax</i>.
        /// </summary>
        Fax = 52,
        /// <summary>
        /// Designation kinds without a description; their numbers are stored, so keep them
        /// unchanged.
        /// </summary>
        DesignationK3D = 53,
        DesignationSw = 54,
        /// <source>
        /// 'Наименование базы данных 1С'
        /// </source>
        Library1C = 55,
        /// <source>
        /// 'Код в базе данных 1С'
        /// </source>
        Code1C = 56,
        /// <source>
        /// 'Наименование согласно 1С'
        /// </source>
        Name1C = 57,
        /// <source>
        /// 'Имя компонента варианта'
        /// </source>
        PartLibConfiguration = 58,
        /// <source>
        /// 'Имя файла проекта оболочки'
        /// </source>
        PartLibExchangeFile = 59,
        /// <source>
        /// 'Внешние параметры'
        /// </source>
        ExternalParameters = 60,
        /// <source>
        /// 'Имя в Лоцмане'
        /// </source>
        LoodsmanName = 61,
        /// <source>
        /// 'Объект'
        /// </source>
        LoodsmanObject = 62,
        /// <source>
        /// 'Версия'
        /// </source>
        LoodsmanVersion = 63,
        /// <source>
        /// 'Тип'
        /// </source>
        LoodsmanType = 64,
        /// <summary>
        /// The numbers here are persisted kind codes; renaming is fine, renumbering is not.
        /// </summary>
        LoodmanNumericID = 65,
        /// <source>
        /// 'Режущая среда разделена на секции'
        /// </source>
        CutIntoSections = 66,
        /// <source>
        /// 'Полное имя согласно заказу'
        /// </source>
        ProductNameInOrder = 67,
        /// <source>
        /// 'Тип документов доставки'
        /// </source>
        DeliveryDocumentType = 68,
        /// <source>
        /// 'Страна-производитель'
        /// </source>
        OriginPlace = 69,
        /// <summary>
        /// Numbered explicitly like its neighbours; keep the value fixed.
        /// </summary>
        DesignationKd = 70,
        /// <source>
        /// 'Изображение 2'
        /// </source>
        Picture2 = 71,
        /// <source>
        /// 'Изображение 3'
        /// </source>
        Picture3 = 72,
        /// <source>
        /// 'Код ОКП'
        /// </source>
        OkpCode = 73,
        /// <source>
        /// 'Код ОКПД 2'
        /// </source>
        Okpd2Code = 74,
        /// <source>
        /// 'Вариант исполнения'
        /// </source>
        Variant = 75,
        /// <source>
        /// 'Группа номенклатуры'
        /// </source>
        PartLibProductGroup = 76,
        /// <source>
        /// 'Создатель'
        /// </source>
        Creator = 77,
        /// <source>
        /// 'Редактор'
        /// </source>
        Editor = 78,
        /// <source>
        /// 'Адрес регистрации постоянного места жительства'
        /// </source>
        PermanentRegistrationAddress = 79,
        /// <source>
        /// 'Адрес фактического проживания'
        /// </source>
        ActualResidenceAddress = 80,
        /// <source>
        /// 'Адрес электронной почты'
        /// </source>
        EmailAddress = 81,
        /// <source>
        /// 'Водительское удостоверение'
        /// </source>
        DriverLicense = 82,
        /// <source>
        /// 'Гражданство'
        /// </source>
        Citizenship = 83,
        /// <source>
        /// 'Тип адреса электронной почты'
        /// </source>
        EmailType = 84,
        /// <source>
        /// 'Дата выдачи'
        /// </source>
        IssueDate = 85,
        /// <source>
        /// 'Дата регистрации постоянного места жительства'
        /// </source>
        PermanentRegistrationDate = 86,
        /// <source>
        /// 'Дата рождения'
        /// </source>
        BirthDate = 87,
        /// <source>
        /// 'Действителен с'
        /// </source>
        ValidFrom = 88,
        /// <source>
        /// 'Тип документа, удостоверяющего личность'
        /// </source>
        IdentityDocumentType = 89,
        /// <source>
        /// 'Документ, удостоверяющий личность'
        /// </source>
        IdentityDocument = 90,
        /// <source>
        /// 'ФИО (строка)'
        /// </source>
        PersonName = 91,
        /// <source>
        /// 'ИНН (серия, номер)'
        /// </source>
        InnSeriesNumber = 92,
        /// <source>
        /// 'Кем выдан'
        /// </source>
        WhomIssued = 93,
        /// <source>
        /// 'Код подразделения'
        /// </source>
        SubdivisionCode = 94,
        /// <source>
        /// 'Тип контактной информации'
        /// </source>
        ContactType = 95,
        /// <source>
        /// 'Места рождения'
        /// </source>
        BirthPlace = 96,
        /// <source>
        /// 'Образование'
        /// </source>
        Education = 97,
        /// <source>
        /// 'Отчество'
        /// </source>
        PatronymicName = 98,
        /// <source>
        /// 'Пол'
        /// </source>
        Sex = 99,
        /// <source>
        /// 'Полис обязательного медицинского страхования'
        /// </source>
        MedicalInsurancePolicy = 100,
        /// <source>
        /// 'Информация об изменении фио'
        /// </source>
        InformationChangingName = 101,
        /// <source>
        /// 'ФИО (три отдельных поля)'
        /// </source>
        FullName = 102,
        /// <source>
        /// 'Семейное положение'
        /// </source>
        CivilStatus = 103,
        /// <source>
        /// 'Серия, номер'
        /// </source>
        SeriesNumber = 104,
        /// <source>
        /// 'Страховой номер лицевого счета застрахованного лица'
        /// </source>
        Snils = 105,
        /// <source>
        /// 'Срок действия'
        /// </source>
        Validity = 106,
        /// <source>
        /// 'Телефон'
        /// </source>
        ContactPhone = 107,
        /// <source>
        /// 'Ученая степень, ученое звание'
        /// </source>
        ScientificDegreeRank = 108,
        /// <source>
        /// 'Фамилия'
        /// </source>
        Surname = 109,
        /// <source>
        /// 'Фотография'
        /// </source>
        Photo = 110,
        /// <source>
        /// 'Параметр'
        /// </source>
        Parameter = 111,
        /// <source>
        /// 'Код ГС1'
        /// </source>
        EuropeanArticleNumber = 112,
        /// <source>
        /// 'Код детали'
        /// </source>
        ArticleNumber = 113,
        /// <source>
        /// 'Высота'
        /// </source>
        Height = 114,
        /// <source>
        /// 'Высота упаковки'
        /// </source>
        PackingHeight = 115,
        /// <source>
        /// 'Гарантийный период (ч.)'
        /// </source>
        GuaranteePeriod = 116,
        /// <source>
        /// 'Глубина'
        /// </source>
        Depth = 117,
        /// <source>
        /// 'Дата выпуска'
        /// </source>
        ProductionDate = 118,
        /// <source>
        /// 'Длина'
        /// </source>
        Length = 119,
        /// <source>
        /// 'Длина упаковки'
        /// </source>
        PackageLength = 120,
        /// <source>
        /// 'Заводской код производителя'
        /// </source>
        ManufacturerCode = 121,
        /// <source>
        /// 'Комплектность'
        /// </source>
        CompleteSet = 122,
        /// <source>
        /// 'Масса брутто'
        /// </source>
        GrossMass = 123,
        /// <source>
        /// 'Масса нетто'
        /// </source>
        NetMass = 124,
        /// <source>
        /// 'Наименование модели'
        /// </source>
        ModelName = 125,
        /// <source>
        /// 'НДС'
        /// </source>
        ValueAddedTax = 126,
        /// <source>
        /// 'Объем'
        /// </source>
        Volume = 127,
        /// <source>
        /// 'Организация-производитель'
        /// </source>
        Manufacturer = 128,
        /// <source>
        /// 'Серии'
        /// </source>
        Series = 129,
        /// <source>
        /// 'Срок годности (дата)'
        /// </source>
        ExpirationDate = 130,
        /// <source>
        /// 'Срок службы'
        /// </source>
        ServiceLife = 131,
        /// <source>
        /// 'Страна-производитель'
        /// </source>
        CountryManufacturer = 132,
        /// <source>
        /// 'Температура хранения'
        /// </source>
        StorageTemperature = 133,
        /// <source>
        /// 'Цвет'
        /// </source>
        Colour = 134,
        /// <source>
        /// 'Цена'
        /// </source>
        Price = 135,
        /// <source>
        /// 'Ширина'
        /// </source>
        Width = 136,
        /// <source>
        /// 'Ширина упаковки'
        /// </source>
        PackingWidth = 137,
        /// <source>
        /// 'Штрихкод'
        /// </source>
        Barcode = 138,
        /// <source>
        /// 'Номер'
        /// </source>
        Number = 139,
        /// <source>
        /// 'Характер задачи'
        /// </source>
        TicketNature = 140,
        /// <source>
        /// 'Инициатор задачи'
        /// </source>
        TicketInitiator = 141,
        /// <source>
        /// 'Текущий ответственный'
        /// </source>
        TicketCurrentAccountableUser = 142,
        /// <source>
        /// 'Состояние задачи'
        /// </source>
        TicketStatus = 143,
        /// <source>
        /// 'Приоритет'
        /// </source>
        TicketPriority = 144,
        /// <source>
        /// 'Планируемая дата завершения'
        /// </source>
        PlannedDateOfCompletion = 145,
        /// <source>
        /// 'Пометка'
        /// </source>
        Note = 146,
        /// <source>
        /// 'Распространяется'
        /// </source>
        Distributor = 147,
        /// <source>
        /// 'Классификатор'
        /// </source>
        DocumentClass = 148,
        /// <source>
        /// 'Номер или обозначение'
        /// </source>
        NumberDesignationDocument = 149,
        /// <source>
        /// 'Вид изменения'
        /// </source>
        ChangeType = 150,
        /// <source>
        /// 'Группа по КГС'
        /// </source>
        KgsGroup = 151,
        /// <source>
        /// 'Код по МКС'
        /// </source>
        MksCode = 152,
        /// <source>
        /// 'Код по ОКС'
        /// </source>
        OksCode = 153,
        /// <source>
        /// 'Утверждающий орган'
        /// </source>
        ApprovingAuthority = 154,
        /// <source>
        /// 'Информация об официальной публикации в периодическом издании'
        /// </source>
        PublicationInfo = 155,
        /// <source>
        /// 'Разработчик документа'
        /// </source>
        DeveloperDocument = 156,
        /// <source>
        /// 'Утвержден'
        /// </source>
        Approved = 157,
        /// <source>
        /// 'Дата начала действия'
        /// </source>
        StartDate = 158,
        /// <source>
        /// 'Дата окончания действия'
        /// </source>
        FinishDate = 159,
        /// <source>
        /// 'Дата внесения изменения и...'
        /// </source>
        ChangeRevisionDate = 160,
        /// <source>
        /// 'дата утверждения / одобрения и даты введения в действие изменения'
        /// </source>
        AcceptanceApprovalDate = 161,
        /// <source>
        /// 'Документ о соответствии'
        /// </source>
        ComplianceDocument = 162,
        /// <source>
        /// 'Заменен с учетом изменения'
        /// </source>
        ReplacedByInsteadOf = 163,
        /// <source>
        /// 'Заменило полностью документ'
        /// </source>
        ReplacementDocument = 164,
        /// <source>
        /// 'Заменило частично документы'
        /// </source>
        ReplacementDocuments = 165,
        /// <summary>
        /// Keep this number fixed, since kinds are identified by their numeric value.
        /// </summary>
        ChangeNumber = 166,
        /// <source>
        /// 'Особенности применения'
        /// </source>
        ApplicationFeatures = 167,
        /// <source>
        /// 'Принадлежность документа к ДСОП'
        /// </source>
        DsopBelonging = 168,
        /// <source>
        /// 'Статус документа'
        /// </source>
        DocumentStatus = 169,
        /// <source>
        /// 'Степень гармонизации'
        /// </source>
        HarmonizationDegree = 170,
        /// <source>
        /// 'Степень соответствия требованиям национального стандарта'
        /// </source>
        DegreeComplianceStandard = 171,
        /// <source>
        /// 'Код ОАО, оформившего документ'
        /// </source>
        ProcedureApplicationDocument = 172,
        /// <source>
        /// 'Код ОАО, утвердившего документ'
        /// </source>
        ApprovedDocument = 173,
        /// <source>
        /// 'Индекс документа'
        /// </source>
        DocumentIndex = 174,
        /// <summary>
        /// The trailing kinds have no descriptions but keep consecutive numbers; add new kinds
        /// after 187 rather than reusing a gap such as 25 or 34.
        /// </summary>
        LoodsmanDocGuid = 175,
        LoodsmanDocKeyAttr = 176,
        LoodsmanDocType = 177,
        LoodsmanDocVersion = 178,
        DynamicValueDimensionType = 179,
        DynamicValueDesignationK3d = 180,
        ElementFactoryCode = 181,
        LoodsmanSrcDocsTable = 182,
        LoodsmanDocName = 183,
        ExternalLocation = 184,
        PartLibTransferMSourceExternalVariables = 185,
        PartLibTransferMSourceContent = 186,
        DefaultView = 187
    }
}
