using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(PaginatedList<>))]
public interface IPaginatedList<T> : IPaginated
{
    List<T> Items { get; set; }
}
