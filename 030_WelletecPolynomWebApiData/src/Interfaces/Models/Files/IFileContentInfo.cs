/*
 * Pairs a file name with its content as raw bytes.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Files;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(FileContentInfo))]
public interface IFileContentInfo
{
   string Name { get; set; }
   /// <summary>
   /// The whole body is held in memory as one array.
   /// </summary>
   byte[] Body { get; set; }
}
