using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Links;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

/// <summary>
/// Only Link is registered. LinkedItemsCount and the LinkedItems list are set separately, so the
/// list can hold fewer entries than the count when a filter limits it.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Link))]
public interface ILink : INamedObject, IAccessControlObject
{
   /// <summary>
   /// Получает ссылку на объект, который породил ссылку на данную связь
   /// </summary>
   public IIdentifiableObject SourceLinkedItem { get; set; }

   /// <summary>
   /// Получает ссылку на конец связи, к которому имеет отношение данный экземпляр
   /// </summary>
   public IIdentifiableObject LinkDefinitionEnd { get; set; }

   /// <summary>
   /// Получает ссылку на другой конец связи, объекты которого доступны CurrentLink-у
   /// </summary>
   public IIdentifiableObject LinkDefinitionOtherEnd { get; set; }

   /// <summary>
   /// Получает количество связанных объектов
   /// </summary>
   public int LinkedItemsCount { get; set; }

   /// <summary>
   /// Получает список связанных объектов. Размер может ограничиваться фильтром
   /// </summary>
   public List<ILinkable> LinkedItems { get; set; }
}
