using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.DocumentOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.DocumentOwners.OwnedDocument))]
public interface IOwnedDocument : IClassificationAccessRight
{
    IDocument Document { get; set; }
    INamedObject DocumentOwner { get; set; }
    bool IsInherited { get; set; }
}
