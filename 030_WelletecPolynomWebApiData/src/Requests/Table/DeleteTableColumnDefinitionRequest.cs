/*
 * Has the same shape as the create request: a structure item and a column definition reference for
 * a delete operation, both null until set.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class DeleteTableColumnDefinitionRequest : IDeleteTableColumnDefinitionRequest {
    public IIdentifiableObject StructureItem {
        get; set;
    }
    public IIdentifiableObject TableColumnDefinition {
        get; set;
    }
}
