using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions
{
  /// <summary>
  /// Ошибка возникает в случае, когда хотим установить Measure unit для колонки, тип которой отличается от числа Double
  /// </summary>
  public class CannotSetMeasureUnitForNotDoubleTablePropertyValueColumnException : WrappersException
  {
    /// <summary>
    /// Thrown by the column's MeasureUnit setter when a non-null unit is given for a non-double
    /// column.
    /// </summary>
    public CannotSetMeasureUnitForNotDoubleTablePropertyValueColumnException(string message) : base(message) { }
  }
}
