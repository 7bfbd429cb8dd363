/*
 * Adds a scope list, which starts empty, and a UseLinkInstance flag, false by default, to the
 * ClassificationTreeRequest base.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class ScopeClassificationTreeRequest : ClassificationTreeRequest, IScopeClassificationTreeRequest {
    public List<IScopeData> Scopes { get; set; } = [];
    public bool UseLinkInstance { get; set; }
}
