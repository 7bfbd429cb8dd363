using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: EventLogTreeMeta
  /// <summary>
  /// Сводный журнал - обозреватель
  /// </summary>
  public class EventLogTreeMeta : TreeMeta
  {
    #region Конструктор
    /// <summary>
    /// A browser over the event log. Its contents are limited by a date-time window.
    /// </summary>
    public EventLogTreeMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      // FilteredFrom and FilteredTo bound the window and are flagged Undefined. Their documented
      // default is midnight today to midnight tomorrow, which covers exactly one day.
      FilteredFrom = RegisterAttributeMeta(nameof(FilteredFrom), MemberTypes.Attribute | MemberTypes.Undefined);
      FilteredTo = RegisterAttributeMeta(nameof(FilteredTo), MemberTypes.Attribute | MemberTypes.Undefined);
      // Per its doc, the filter operation rebuilds the browser contents for the window given by
      // FilteredFrom and FilteredTo.
      FilterByFilterStringAndFromAndTo = RegisterOperationMeta(nameof(FilterByFilterStringAndFromAndTo), OperationOptions.None);
    }
    #endregion //Конструктор

    #region Свойство: Заполнить с
    /// <summary>
    /// Заполнить с
    /// </summary>
    /// <remarks>
    /// Позволяет задать минимальную дату и время, входящие в заполнение обозревателя. Типовое значение: 00:00 час, 0 мин.
    /// 
    /// Тип возвращаемого значения: Дата и время
    /// </remarks>
    public AttributeMeta FilteredFrom { get; }
    #endregion //Свойство: Заполнить с

    #region Свойство: Заполнить по
    /// <summary>
    /// Заполнить по
    /// </summary>
    /// <remarks>
    /// Позволяет задать максимальную дату и время, входящие в заполнение обозревателя. Типовое значение: 0 час, 0 мин, дата завтрашнего дня.
    /// 
    /// Тип возвращаемого значения: Дата и время
    /// </remarks>
    public AttributeMeta FilteredTo { get; }
    #endregion //Свойство: Заполнить по

    #region Метод: FilterByFilterStringAndFromAndTo
    /// <summary>
    /// Фильтровать по заполнению с по
    /// </summary>
    /// <remarks>
    /// Метод выполняет фильтрацию по временному интервалу, указанному в периоде "Заполнить с" и "Заполнить по", и возвращает новое содержимое обозревателя. 
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta FilterByFilterStringAndFromAndTo {get;}
    #endregion //Метод: FilterByFilterStringAndFromAndTo
  }
  #endregion //Класс: EventLogTreeMeta
}
