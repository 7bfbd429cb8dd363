using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Measurement;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Данные определения колонки
/// </summary>
public class TableColumnDefinition : IdentifiableObject
{
    /// <summary>
    /// Квалификатор свойства
    /// </summary>
    public PropertyQualifier? PropertyQualifier { get; set; }

    /// <summary>
    /// Единица измерения
    /// </summary>
    public MeasureUnit? MeasureUnit { get; set; }
}
