/*
 * Asks for the table settings of one structure item; it adds only that reference to the
 * WebApiRequest base.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class GetTableSettingsRequest : WebApiRequest, IGetTableSettingsRequest {
    public IIdentifiableObject StructureItem { get; set; }
}
