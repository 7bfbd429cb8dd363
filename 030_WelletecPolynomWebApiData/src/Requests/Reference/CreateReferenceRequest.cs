using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;

namespace Welletec.Polynom.Web.Api.Data.Requests.Reference;

/// <summary>Запрос на создание справочника.</summary>
public class CreateReferenceRequest : ICreateReferenceRequest
{
    /// <inheritdoc/>
    public string Name { get; set; } = string.Empty;
}
