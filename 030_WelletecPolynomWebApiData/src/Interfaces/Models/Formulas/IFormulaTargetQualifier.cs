using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;

/// <summary>
/// Only FormulaTargetQualifier is registered. Other implementations fall back to this interface's
/// members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(FormulaTargetQualifier))]
public interface IFormulaTargetQualifier : IHaveName, IAccessControlObject
{
   /// <summary>
   /// Получет контракт, для которого был создан квалификатор
   /// </summary>
   public INamedObject Contract { get; set; }

   /// <summary>
   /// Получает тип вычисляемого свойства
   /// </summary>
   public PropertyType Type { get; set; }

   /// <summary>
   /// Получает или задает флаг использования квалификатора
   /// </summary>
   public bool IsLinked { get; set; }
}
