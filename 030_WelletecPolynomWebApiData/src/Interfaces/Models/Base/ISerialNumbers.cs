/*
 * Groups four integer numbers (group, catalog, reference, vault) as one settable unit;
 * serialization through the interface uses the registered SerialNumbers.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SerialNumbers))]
public interface ISerialNumbers
{
    int GroupNumber { get; set; }
    int CatalogNumber { get; set; }
    int ReferenceNumber { get; set; }
    int VaultNumber { get; set; }
}
