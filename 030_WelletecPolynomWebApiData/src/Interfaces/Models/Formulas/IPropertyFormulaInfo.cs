using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;

/// <summary>
/// Имформация по параметрам динамического вычисляемого свойства
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(PropertyFormulaInfo))]
public interface IPropertyFormulaInfo
{
   /// <summary>
   /// Получает или задает объект ссылающийся на формулу
   /// </summary>
   IIdentifiableObject FormulaInfo { get; set; } 
   
   /// <summary>
   /// Получает или задает информацию о привязке колонки к динамическому свойству 
   /// </summary>
   ITablePropertyColumnFormula TablePropertyColumnFormula { get; set; } 
   
   /// <summary>
   /// Получает или задает информацию о привязке строки к динамическому свойству 
   /// </summary>
   ITablePropertyRowFormula TablePropertyRowFormula { get; set; } 
}
