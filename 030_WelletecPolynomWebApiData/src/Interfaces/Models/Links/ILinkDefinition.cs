using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Links;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

/// <summary>
/// Only LinkDefinition is registered. Source and Destination are full end objects, while the owner
/// group is a bare reference.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkDefinition))]
public interface ILinkDefinition : IHaveId, IHaveAbsoluteCode, IHaveCode, IHaveDescription, IAccessControlObject, IHaveName
{
   /// <summary>
   /// Получает или задает описатель источника
   /// </summary>
   public ILinkDefinitionEnd Source { get; set; }

   /// <summary>
   /// Получает или задает описатель назначения
   /// </summary>
   public ILinkDefinitionEnd Destination { get; set; }

   /// <summary>
   /// Получает или задает признак возможности установки кратных связей
   /// </summary>
   public LinkDefinitionMultiplicity Multiplicity { get; set; }

   /// <summary>
   /// Получает или задает направление видимости связи
   /// </summary>
   public LinkDefinitionDirection Direction { get; set; }

   /// <summary>
   /// Признак возможности группировки
   /// </summary>
   public bool UseForFiltering { get; set; }

   /// <summary>
   /// Владеющий узел
   /// </summary>
   public IIdentifiableObject OwnerGroup { get; set; }
}
