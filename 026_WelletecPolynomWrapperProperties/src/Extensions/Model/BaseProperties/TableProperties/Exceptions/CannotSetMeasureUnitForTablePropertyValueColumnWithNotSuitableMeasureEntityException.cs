using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions
{
  /// <summary>
  /// Ошибка возникает в случае, когда хотим установить MeasureUnit для колонки, и её значение не подходит к определению колонки
  /// например, колонка типа Время, а Measure unit это литры
  /// </summary>
  public class CannotSetMeasureUnitForTablePropertyValueColumnWithNotSuitableMeasureEntityException : WrappersException
  {
    /// <summary>
    /// Thrown by the column's MeasureUnit setter when the unit's measure entity differs from the
    /// definition's measure entity.
    /// </summary>
    public CannotSetMeasureUnitForTablePropertyValueColumnWithNotSuitableMeasureEntityException(string message) : base(message) { }
  }
}
