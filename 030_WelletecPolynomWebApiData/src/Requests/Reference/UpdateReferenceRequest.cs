using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Reference;

/// <summary>Запрос на изменение объектов типа <see cref="Welletec.Polynom.Web.Api.Data.Interfaces.Models.Reference.IReference"/>.</summary>
public class UpdateReferenceRequest : UpdateRequest, IUpdateReferenceRequest
{
    /// <inheritdoc/>
    public Optional<string> Name { get; set; }

    /// <inheritdoc/>
    public Optional<string> Description { get; set; }

    /// <inheritdoc/>
    public Optional<int> IconCode { get; set; }
}
