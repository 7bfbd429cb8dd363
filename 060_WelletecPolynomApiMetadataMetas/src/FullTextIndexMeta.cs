using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FullTextIndexMeta
  /// <summary>
  /// Полнотекстовый индекс
  /// </summary>
  public class FullTextIndexMeta : ApiObjectMeta
  {
    #region Конструктор
    /// <summary>
    /// The full-text index. Check CheckIsLoaded before searching, since search relies on the index
    /// being loaded.
    /// </summary>
    public FullTextIndexMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
      CheckIsLoaded = RegisterOperationMeta(nameof(CheckIsLoaded), OperationOptions.None);
      // SearchBySearchText returns the objects that match the query. Both operations are
      // registered as None.
      SearchBySearchText = RegisterOperationMeta(nameof(SearchBySearchText), OperationOptions.None);
    }
    #endregion //Конструктор

    #region Метод: CheckIsLoaded
    /// <summary>
    /// Проверить, загружен ли полнотекстовый индекс
    /// </summary>
    /// <remarks>
    /// Возвращает значение Истина, если полнотекстовый индекс загружен, иначе Ложь.
    /// 
    /// Тип возвращаемого значения: Логическое
    /// </remarks>
    public OperationMeta CheckIsLoaded {get;}
    #endregion //Метод: CheckIsLoaded
    
    #region Метод: SearchBySearchText
    /// <summary>
    /// Выполнить фильтрацию по строке поиска; перегрузка 1
    /// </summary>
    /// <remarks>
    /// Метод возвращает список объектов, который удовлетворяют запросу.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta SearchBySearchText {get;}
    #endregion //Метод: SearchBySearchText

  }
  #endregion //Класс: FullTextIndexMeta
}
