using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// A column definition holds a width, an inner and an outer measure unit, and the qualifier of
  /// the property it displays. It belongs to the settings given by StructureItemTableSettings.
  /// </summary>
  public interface ITableColumnDefinition : IAbleToHaveId, IInNeedToCompleteCreate, IDeleteable, IDeleteableWithPreparing, IModelObject
  {
    /// <summary>
    /// Объект данных
    /// </summary>
    ITableColumnDefinitionData Data { get; }

    /// <summary>
    /// Ширина столбца
    /// </summary>
    int Width { get; set; }

    /// <summary>
    /// Внутренняя единица измерения
    /// </summary>
    IMeasureUnit InnerMeasureUnit { get; set; }

    /// <summary>
    /// Внешняя единица измерения
    /// </summary>
    IMeasureUnit MeasureUnit { get; set; }

    /// <summary>
    /// Свойство, по которому идет формирование колонки в таблице
    /// </summary>
    IPropertyQualifier PropertyQualifier { get; set; }

    /// <summary>
    /// Ссылка на TableSettings объекты
    /// </summary>
    ITableSettings StructureItemTableSettings { get; set; }
  }
}
