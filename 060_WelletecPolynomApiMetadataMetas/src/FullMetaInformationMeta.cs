using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FullMetaInformationMeta
  /// <summary>
  /// Полная метаинформация
  /// </summary>
  public class FullMetaInformationMeta : ApiObjectMeta
  {
    #region Конструктор
    /// <summary>
    /// This descriptor exposes only one operation, which lists the types available for mixed
    /// comparison in a given comparison mode.
    /// </summary>
    public FullMetaInformationMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      GetAvailableForMixedComparingTypesByMixedComparisonType = RegisterOperationMeta(nameof(GetAvailableForMixedComparingTypesByMixedComparisonType), OperationOptions.None);
    }
    #endregion //Конструктор

    #region Метод: GetAvailableForMixedComparingTypesByMixedComparisonType
    /// <summary>
    /// Получить доступные для смешанного сравнения типы
    /// </summary>
    /// <remarks>
    /// Метод возвращает перечисление типов объектов, доступных для смешанного сравнения в заданном режиме.
    /// Тип возвращаемого значения: перечисление - см. Полиморфические опции фильтра.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta GetAvailableForMixedComparingTypesByMixedComparisonType {get;}
    #endregion //Метод: GetAvailableForMixedComparingTypesByMixedComparisonType
  }
  #endregion //Класс: FullMetaInformationMeta
}
