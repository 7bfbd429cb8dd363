using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
/// <summary>
/// Интерфейс таблицы колонки формулы.
/// Таблица используется для привязки формул к колонкам.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TablePropertyColumnFormula))]
public interface ITablePropertyColumnFormula : IAccessControlObject
{
   /// <summary>
   /// Получает или задает формулу вычислений колонки
   /// </summary>
   public IIdentifiableObject Formula { get; set; }

   /// <summary>
   /// Получает или задает описание вычисляемой колонки
   /// </summary>
   public IIdentifiableObject PropertyDefinition { get; set; }
}
