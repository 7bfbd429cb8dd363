namespace Welletec.Polynom.Web.Api.Data.Definition;

/// <summary>
/// Bit flags for a contract property, combined per property; each value is a distinct bit.
/// </summary>
[Flags]
public enum ContractPropertyOptions
{
    None = 0,

    Mandatory = 1 << 0,

    Unique = 1 << 1,

    FullTextSearch = 1 << 2,

    /// <summary>
    /// Задает свойства, которые будут по умолчанию видны только администраторам.
    /// </summary>
    Hidden = 1 << 3,

    /// <summary>
    /// Отображается только через интерфейс, 
    /// задающий отображение отдельных свойств на насправляемой панели, 
    /// в "более информации". (отображение дополнительных атрибутов)
    /// </summary>
    Special = 1 << 4,

    /// <summary>
    /// Отображение в качестве имени элемента. 
    /// Присвоение значения свойству происходит при установке значения свойству Name.
    /// </summary>
    AutoDisplayName = 1 << 5,

    /// <summary>
    /// Bits 6, 8 and 9 carry no description here.
    /// </summary>
    DefaultIfEmpty = 1 << 6,

    /// <summary>
    /// Значения свойства подбираются в соответствии с формулой.
    /// </summary>
    Dynamic = 1 << 7,

    SetBeforeApplying = 1 << 8,

    DisplayedForSelection = 1 << 9,

    /// <summary>
    /// Позволяет пользователю только читать информацию о свойства, но не дает ее корректировать (изменять).
    /// Используется для свойств результирующих формульное вычисление.
    /// </summary>
    ReadOnly = 1 << 10,

    /// <summary>
    /// Уникальность табличного свойства определяется по колонокам таблицы.
    /// </summary>
    UniqueInTable = 1 << 11
}
