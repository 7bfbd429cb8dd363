/*
 * Adds one page of typed Items to the paging metadata inherited from IPaginated, registered for
 * serialization with PaginatedList.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(PaginatedList<>))]
public interface IPaginatedList<T> : IPaginated
{
    List<T> Items { get; set; }
}
