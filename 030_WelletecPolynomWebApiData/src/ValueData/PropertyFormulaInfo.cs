using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.ValueData.Table;

namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// Информация о формуле
/// </summary>
public class PropertyFormulaInfo
{
    ///<summary>
    ///Формула
    ///</summary>
    public IdentifiableObject FormulaInfo { get; set; } = null!;

    ///<summary>
    ///Оболочка для формулы в колонке таблицы
    ///</summary>
    public TablePropertyColumnFormula TablePropertyColumnFormula { get; set; } = null!;

    ///<summary>
    /// Оболочка для формулы в строке таблицы
    ///</summary>
    public TablePropertyRowFormula TablePropertyRowFormula { get; set; } = null!;
}
