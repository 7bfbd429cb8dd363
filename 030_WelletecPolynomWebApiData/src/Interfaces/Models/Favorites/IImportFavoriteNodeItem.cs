/*
 * Recursive node used when importing favorites: each node has a name, an identifier kept as a
 * string, and child nodes of the same interface, so a whole tree nests in one object.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Favorites;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ImportFavoriteNodeItem))]
public interface IImportFavoriteNodeItem
{
   /// <summary>
   /// Имя 
   /// </summary>
   string Name { get; set; }

   /// <summary>
   /// Guid 
   /// </summary>
   string Guid { get; set; }

   /// <summary>
   /// Вложенные узлы
   /// </summary>
   List<IImportFavoriteNodeItem> InnerNodes { get; set; } 
}
