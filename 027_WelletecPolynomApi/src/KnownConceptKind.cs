namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Indicates concept kinds including static concepts.
    /// </summary>
    public enum KnownConceptKind
    {
        /// <summary>
        /// Concept <i>Name&Description</i>.
        /// </summary>
        NameAndDescription = 0,
        /// <summary>
        /// Concept <i>Объект</i>.
        /// </summary>
        Element = 1,
        /// <summary>
        /// Concept <i>Документ</i>.
        /// </summary>
        Document = 2,
        /// <summary>
        /// Concept <i>Файл</i>.
        /// </summary>
        File = 3,
        /// <summary>
        /// Concept <i>Вариант изделия</i>.
        /// </summary>
        Viewpoint = 4,
        /// <summary>
        /// Concept <i>Свое</i>.
        /// </summary>
        Own = 5,
        /// <summary>
        /// Concept <i>Code</i>.
        /// </summary>
        Code = 6,
        /// <summary>
        /// Concept <i>Применяемость</i>.
        /// </summary>
        Applicability = 7,
        /// <summary>
        /// Concept <i>Материалы</i>.
        /// </summary>
        Materials = 8,
        /// <summary>
        /// Concept <i>Размеры</i>.
        /// <br/>
        /// Used in <i>Стандарты предприятия</i> and <i>Стандарты на наборы размеров</i> tables.
        /// </summary>
        SortamentExemplars = 9,
        /// <summary>
        /// Concept <i>ТБ (таблица)</i>. 
        /// </summary>
        PartLib = 10,
        /// <summary>
        /// Concept <i>Информация библиотеки</i>. 
        /// </summary>
        PartLibComponentLib = 11,
        /// <summary>
        /// Concept <i>Компонент</i>. 
        /// </summary>
        PartLibComponent = 12,
        /// <summary>
        /// Concept <i>Деталь</i>. 
        /// </summary>
        PartLibPart = 13,
        /// <summary>
        /// Concept <i>Объект</i>. 
        /// </summary>
        PartLibElement = 14,
        /// <summary>
        /// Concept <i>Масса</i>.
        /// </summary>
        PartLibMass = 15,
        /// <summary>
        /// Concept <i>Материал</i>. 
        /// </summary>
        PartLibMaterial = 16,
        /// <summary>
        /// Concept <i>Метод</i>. 
        /// </summary>
        PartLibMethod = 17,
        /// <summary>
        /// Concept <i>Изображение</i>. 
        /// </summary>
        PartLibPresentation = 18,
        /// <summary>
        /// Concept <i>Покрытие</i>. 
        /// </summary>
        PartLibCoating = 19,
        /// <summary>
        /// Concept <i>Изображение</i>. 
        /// </summary>
        PartLibComponentPresentation = 20,
        /// <summary>
        /// Concept <i>Раздел ИСО</i>. 
        /// </summary>
        PartLibSpcSection = 21,
        /// <summary>
        /// Concept <i>Пробный ТБ (таблица)</i>. 
        /// </summary>
        PartLibHotSpots = 22,
        /// <summary>
        /// Concept <i>Таблица, столбцы 1-6</i>. 
        /// </summary>
        PartLibHotSpot1 = 23,
        /// <summary>
        /// Concept <i>Таблица, столбцы 10-16</i>. 
        /// </summary>
        PartLibHotSpot2 = 24,
        /// <summary>
        /// Concept <i>Таблица, столбцы 20-27</i>. 
        /// </summary>
        PartLibHotSpot3 = 25,
        /// <summary>
        /// Concept <i>Организации</i>. 
        /// </summary>
        ManufacturersSuppliers = 26,
        /// <summary>
        /// Concept <i>Организация</i>. 
        /// </summary>
        Manufacturer = 27,
        /// <summary>
        /// Concept <i>Организации</i>. 
        /// </summary>
        ProductManufacturerSupplier = 28,
        /// <summary>
        /// Concept <i>Integration</i>.
        /// </summary>
        Integration = 29,
        /// <summary>
        /// Concept <i>Ссылка на 1С</i>.
        /// </summary>
        LinkTo1C = 30,
        /// <summary>
        /// Concept <i>Group</i>.
        /// </summary>
        Group = 31,
        /// <summary>
        /// Concept <i>Объекты внешних приложений</i>.
        /// </summary>
        ExternalObjects = 32,
        /// <source>
           /// Concept <i>Ссылка на Лоцман</i>.
           /// </source>
        Loodsman = 33,
        /// <source>
        /// Concept <i>Классы сложных изделий</i>.
        /// </source>
        StandardPartClasses = 34,
        /// <summary>
        /// Concept <i>Задача</i>.
        /// </summary>
        Ticket = 35,
        /// <source>
        /// Concept <i>Динамический атрибут элемента справочника вариантов</i>.
        /// </source>
        DynamicValueElementFactoryTableRow = 36,
        /// <source>
        /// Concept <i>Связанные документы</i>.
        /// </source>
        LoodsmanDocs = 37,

    }
}
