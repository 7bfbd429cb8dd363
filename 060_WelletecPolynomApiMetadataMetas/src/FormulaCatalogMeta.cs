using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FormulaCatalogMeta
  /// <summary>
  /// Каталог формул
  /// </summary>
  /// <remarks>
  /// Корневой каталог механизма библиотеки формул.
  /// </remarks>
  public class FormulaCatalogMeta : BaseCatalogMeta
  {
    #region Конструктор
    /// <summary>
    /// The root formula catalog. It registers the formula-group-owner and base-group-owner
    /// interfaces, so groups can be created and moved under it.
    /// </summary>
    public FormulaCatalogMeta(ObjectType objectType, 
      IntfFormulaGroupOwnerMeta intfFormulaGroupOwnerMeta, 
      IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, 
      IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, 
      IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
      IntfAbleToHaveNameMeta intfAbleToHaveNameMeta) 
      : 
      base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveNameMeta)
    {
      RegisterInterface<IntfFormulaGroupOwnerMeta>(intfFormulaGroupOwnerMeta);
      RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);
      // Per its doc, this creates a formula group directly in the catalog and returns it. The same
      // operation name exists on FormulaGroupMeta, where it creates a subgroup.
      CreateFormulaGroupByNameAndIdAndStorageType = RegisterOperationMeta(nameof(CreateFormulaGroupByNameAndIdAndStorageType), OperationOptions.None);
    }
    #endregion //Конструктор

    #region Метод: CreateFormulaGroupByNameAndIdAndStorageType
    /// <summary>
    /// Добавить группу формул
    /// </summary>
    /// <remarks>
    /// Метод создает новую группу формул в текущем объекте каталога. Возвращает созданный объект.
    /// 
    /// Тип возвращаемого значения: Объект
    /// </remarks>
    public OperationMeta CreateFormulaGroupByNameAndIdAndStorageType {get;}
    #endregion //Метод: CreateFormulaGroupByNameAndIdAndStorageType

  }
  #endregion //Класс: FormulaCatalogMeta
}
