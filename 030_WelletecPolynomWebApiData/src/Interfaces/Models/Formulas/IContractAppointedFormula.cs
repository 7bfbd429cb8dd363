/*
 * Contract that groups the formulas appointed for a named, identifiable object together with
 * nested items; each nested item carries its own appointed formulas, type and position, so
 * formulas sit on two levels.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ContractAppointedFormula))]
public interface IContractAppointedFormula : INamedObject, IHaveId, ICanBeSystemObject, IAccessControlObject
{
   /// <summary>
   /// Получает или задает назначенные формулы
   /// </summary>
   public List<IAppointedFormula> AppointedFormulas { get; set; }
   
   /// <summary>
   /// Получает или задает вложенные элементы
   /// </summary>
   public List<INestedItem> NestedItems { get; set; }
}
