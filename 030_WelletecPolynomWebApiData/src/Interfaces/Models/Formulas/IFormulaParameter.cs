using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;

/// <summary>
/// Each parameter refers back to its formula only by reference. This keeps the formula-to-parameter
/// cycle out of the JSON.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(FormulaParameter))]
public interface IFormulaParameter : INamedObject, IHaveId, IAccessControlObject
{
   /// <summary>
   /// Получает символьное обозначения параметра
   /// </summary>
   public string Body { get; set; }

   /// <summary>
   /// Получает позицию в родительской формуле
   /// </summary>
   public int Position { get; set; }

   /// <summary>
   /// Получает или задает ссылку на формулу на родительскую формулу.
   /// </summary>
   public IIdentifiableObject Formula { get; set; }
}
