using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Measurement;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Колонка таблицы
/// </summary>
public class TableColumn : IdentifiableObject
{
    /// <summary>
    /// Определения
    /// </summary>
    public PropertyDefinition? Definition { get; set; }

    /// <summary>
    /// Отображаемое имя
    /// </summary>
    public string? DisplayName { get; set; }
    
    /// <summary>
    /// Класс
    /// </summary>
    public NamedObject? Contract { get; set; }

    /// <summary>
    /// Информация о единице измерения
    /// </summary>
    public MeasureUnit? MeasureUnit { get; set; }

    /// <summary>
    /// Квалификатор свойства
    /// </summary>
    public IdentifiableObject? PropertyQualifier { get; set; }

    /// <summary>
    /// Возможность фильтровать по колонке
    /// </summary>
    public bool CanFilter
    {
        get
        {
            // A column without a Definition cannot be filtered.
            // Optic, Binary, Image and Table columns cannot be filtered; every other data type
            // can.
            if (Definition == null)
                return false;
            switch (Definition!.DataType)
            {
                case PropertyDataType.Optic:
                case PropertyDataType.Binary:
                case PropertyDataType.Image:
                case PropertyDataType.Table:
                    return false;
                default:
                    return true;
            }
        }
    }
}
