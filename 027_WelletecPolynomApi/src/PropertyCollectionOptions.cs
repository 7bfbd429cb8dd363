using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Опции для фильтрации свойств
    /// </summary>
    [Flags]
    public enum PropertyCollectionOptions
    {
        /// <summary>
        /// Без опций
        /// </summary>
        None = 0,
        /// <summary>
        /// Игнорировать значения свойств
        /// </summary>
        IgnorePropertyValues = 1,
        /// <summary>
        /// Игнорировать события
        /// </summary>
        IgnoreEvents = 2,
        /// <summary>
        /// Свойства, принадлежащие объекту
        /// </summary>
        OwnProperties = 4,
        /// <summary>
        /// Свойства со значениями
        /// </summary>
        WithValue = 8,
        /// <summary>
        /// Свойства без значений
        /// </summary>
        WithoutValue = 16,
        /// <summary>
        /// Отображаемые для выбора
        /// </summary>
        DisplayedForSelection = 32,
        /// <summary>
        /// Устанавливаемые до применения
        /// </summary>
        SetBeforeApplying = 64,
        /// <summary>
        /// Уникальные
        /// </summary>
        Unique = 128,
        /// <summary>
        /// Обязательные
        /// </summary>
        Mandatory = 256,
        /// <summary>
        /// Скрытые
        /// </summary>
        Hidden = 512,
        /// <summary>
        /// Индексируемые
        /// </summary>
        Indexable = 1024,
        /// <summary>
        /// Специальные
        /// </summary>
        Special = 2048,
        /// <summary>
        /// Если пусто показать по умолчанию
        /// </summary>
        DefaultIfEmpty = 4096,
        /// <summary>
        /// Привязанные к объекту
        /// </summary>
        LinkedProperties = 8192,
        /// <summary>
        /// Непривязанные к объекту
        /// </summary>
        NonLinkedProperties = 16384,
        /// <summary>
        /// Динамические со значением
        /// </summary>
        DynamicWithValue = 32768,
        /// <summary>
        /// Динамические без значения
        /// </summary>
        DynamicWithoutValue = 65536,
        /// <summary>
        /// По умолчанию для семейства моделей
        /// </summary>
        UsedInModelFamiliesDefault = 131072,
        /// <summary>
        /// Публичные
        /// </summary>
        Public = 262144,
        /// <summary>
        /// Динамические
        /// </summary>
        DynamicProperties = 98304,
        /// <summary>
        /// Свойства концепторов
        /// </summary>
        ConceptProperties = 57344,
        /// <summary>
        /// Настройки по умолчанию
        /// </summary>
        Default = 57348,
        ///<summary>
        /// Только из источников свойств
        ///</summary>
        OnlyPropertySources = 57347
    }
}
