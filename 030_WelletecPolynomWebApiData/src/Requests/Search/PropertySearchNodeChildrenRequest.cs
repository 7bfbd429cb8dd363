/*
 * Tree search request for the children of one node. It adds the node reference and a start index
 * and end index to the tree options and filters inherited from PropertySearchTreeRequest.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

public class PropertySearchNodeChildrenRequest : PropertySearchTreeRequest, IPropertySearchNodeChildrenRequest
{
    public IIdentifiableObject NodeObject { get; set; }

    public int StartIndex { get; set; }

    public int EndIndex { get; set; }
}
