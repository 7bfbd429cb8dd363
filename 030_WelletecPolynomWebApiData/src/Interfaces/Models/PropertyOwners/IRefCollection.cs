using System.Text.Json.Serialization;
using System;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IRefCollection<T>
{
}
