using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
/// <summary>
/// Интерфейс таблицы строки формулы.
/// Таблица используется для привязки формул к колонкам.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TablePropertyRowFormula))]
public interface ITablePropertyRowFormula
{
   /// <summary>
   /// Получает или задает формулу вычислений строки
   /// </summary>
   public IIdentifiableObject Formula { get; set; }

   /// <summary>
   /// Получает или задает номер вычисляемой колонки
   /// </summary>
   public int ColumnNumber { get; set; }

   /// <summary>
   /// Получает или задает номер вычисляемой строки
   /// </summary>
   public int RowNumber { get; set; }
}
