/*
 * Holds a single group reference for a column-info query; unlike several sibling requests, it does
 * not derive from WebApiRequest.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class GetColumnsInfoRequest : IGetColumnsInfoRequest {
    public IIdentifiableObject Group {
        get; set;
    }
}
