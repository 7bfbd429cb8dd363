/*
 * Names the structure item whose table settings are to be reset; the request has no user field of
 * its own and no WebApiRequest base.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class ResetSettingsForUserRequest : IResetSettingsForUserRequest {
    public IIdentifiableObject StructureItem { get; set; }
}
