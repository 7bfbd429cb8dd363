/*
 * Reuses every PropertySearchRequest field and adds a Name for the condition being created.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

public class CreateStoredConditionRequest : PropertySearchRequest, ICreateStoredConditionRequest
{
    public string Name { get; set; }
}
