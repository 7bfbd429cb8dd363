using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;

/// <summary>
/// Only AppointedFormula is registered. Other implementations are written with this interface's
/// members only.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AppointedFormula))]
public interface IAppointedFormula : IAccessControlObject
{
   /// <summary>
   /// Получает или задает ссылку на формулу
   /// </summary>
   public IFormula Formula { get; set; }
   
   /// <summary>
   /// Получает или задает объект, назначающий формулу
   /// </summary>
   public IClassifiableObject FormulaAppointer { get; set; }
   
   /// <summary>
   /// Получает или задает идентификатор квалификатора целевого свойства формулы.
   /// </summary>
   public IFormulaTargetQualifier FormulaTargetQualifier { get; set; }

   /// <summary>
   /// Получает или задает позицию применяемой формулы.
   /// </summary>
   public int Position { get; set; }
}
