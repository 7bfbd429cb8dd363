using System.Text.Json.Serialization;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner.SetTablePropertyValuesRequest))]
public interface ISetTablePropertyValuesRequest : IWebApiRequest
{
    List<ITableCellValueRequest> Cells { get; set; }
    IAblePropertyValuesRequest Values { get; set; }
    IIdentifiableObject Owner { get; set; }
    IIdentifiableObject Concept { get; set; }
    IIdentifiableObject Definition { get; set; }
}
