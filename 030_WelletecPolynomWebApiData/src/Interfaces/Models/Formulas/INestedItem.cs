using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;

/// <summary>
/// Only NestedItem is registered. A nested item carries its own list of appointed formulas,
/// separate from the parent's list.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(NestedItem))]
public interface INestedItem : INamedObject, IAccessControlObject
{
   /// <summary>
   /// Получает или задает назначенные формулы
   /// </summary>
   public List<IAppointedFormula> AppointedFormulas { get; set; }
   
   /// <summary>
   /// Получает или задает тип свойства вложенного элемента
   /// </summary>
   public PropertyType Type { get; set; }
   
   /// <summary>
   /// Получает или задает позицию вложенного элемента
   /// </summary>
   public int Position { get; set; }
}
