/*
 * Carries two identifiable-object references, a structure item and a table column definition, for
 * a create operation; both start null until assigned.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class CreateTableColumnDefinitionRequest : ICreateTableColumnDefinitionRequest {
    public IIdentifiableObject StructureItem {
        get; set;
    }
    public IIdentifiableObject TableColumnDefinition {
        get; set;
    }
}
