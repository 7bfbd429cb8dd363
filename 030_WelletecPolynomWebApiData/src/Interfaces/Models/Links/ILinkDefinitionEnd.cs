using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Links;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

/// <summary>
/// Данные о типе и определении конца связи
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkDefinitionEnd))]
public interface ILinkDefinitionEnd : IAccessControlObject, IHaveAbsoluteCode, IHaveCode
{
   /// <summary>
   /// Полное имя
   /// </summary>
   public string FullName { get; set; }

   /// <summary>
   /// Краткое имя для отображения в связанных элементах имя
   /// </summary>
   public string ShortName { get; set; }

   /// <summary>
   /// Получает или задает признак возможности установки кратных связей
   /// </summary>
   public LinkEndMultiplicity Multiplicity { get; set; }

   /// <summary>
   /// Получает, задает признак множественности объектингвалом которых описывается данный конец различной агрегации
   /// </summary>
   public bool IsMultiple { get; set; }

   /// <summary>
   /// Получает и задает ссылку на определение связи
   /// </summary>
   public IIdentifiableObject Definition { get; set; }

   /// <summary>
   /// Получает и задает ссылку на другой конец связи
   /// </summary>
   public IIdentifiableObject OtherEnd { get; set; }

   /// <summary>
   /// Получает, задает признак агрегации
   /// </summary>
   bool Aggregate { get; set; }

   /// <summary>
   /// No summary is given for this member. It is a plain string, and it is written only when the
   /// runtime type is registered or falls back to this interface.
   /// </summary>
   string RefersAs { get; set; }
}
