using System.Text.Json.Serialization;
using System;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.DuplicateObjectItem))]
public interface IDuplicateObjectItem : IIdentifiableObject
{
    bool IsOriginal { get; set; }
    bool IsChecked { get; set; }
    bool WriteAccess { get; set; }
}
