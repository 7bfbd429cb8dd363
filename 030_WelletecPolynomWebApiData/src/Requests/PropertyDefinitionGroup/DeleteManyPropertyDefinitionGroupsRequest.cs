using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinitionGroup;

/// <summary>Запрос на удаление указанных (<see cref="DeleteManyPropertyDefinitionGroupsRequest.GroupIds"/>) пользовательских групп определений.</summary>
#pragma warning disable CS0618
public class DeleteManyPropertyDefinitionGroupsRequest : WebApiRequest, IDeleteManyPropertyDefinitionGroupsRequest
{
    /// <inheritdoc/>
    public List<int> GroupIds { get; set; } = [];
}
#pragma warning restore CS0618
