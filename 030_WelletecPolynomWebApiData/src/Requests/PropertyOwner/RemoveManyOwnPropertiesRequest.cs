using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>Запрос на удаление из объекта собственных свойств.</summary>
#pragma warning disable CS0618
public class RemoveManyOwnPropertiesRequest : RemoveManyRequest, IRemoveManyOwnPropertiesRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }
}
#pragma warning restore CS0618
