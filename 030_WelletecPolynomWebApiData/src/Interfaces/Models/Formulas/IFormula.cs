using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;

/// <summary>
/// Only Formula is registered. The owner group is held as a reference, and the parameters are held
/// as full objects.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Formula))]
public interface IFormula : INamedObject, IHaveId, IHaveCode, IHaveDescription, IAccessControlObject
{
   /// <summary>
   /// Получает или задает группу владелец
   /// </summary>
   public IIdentifiableObject OwnerGroup { get; set; }

   /// <summary>
   /// Получает текст формулы
   /// </summary>
   public string Body { get; set; }

   /// <summary>
   /// Получает или задает параметры формулы
   /// </summary>
   public List<IFormulaParameter> Parameters { get; set; }
}
