/*
 * Names a single node of the scope classification; besides the WebApiRequest base it carries only
 * that reference, which is null until set.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class ScopeClassificationNodeRequest : WebApiRequest, IScopeClassificationNodeRequest {
    public IIdentifiableObject NodeObject { get; set; }
}
