using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>Запрос на получение свойств объекта-владельца.</summary>
#pragma warning disable CS0618
public class GetPropertiesRequest : IGetPropertiesRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject? Owner { get; set; }
}
#pragma warning restore CS0618
