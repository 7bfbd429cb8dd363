using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// A reference (the top of the classifier) as the reference service returns it: 030 declares
/// IReference but holds no class for it.
/// </summary>
public class ReferenceModel : ClassifiableObject, IReference
{
    public string Location { get; set; } = string.Empty;

    public Applicability Applicability { get; set; } = Applicability.Allowed;

    public string? Description { get; set; }

    public ClassifiableObject? DocumentCatalog { get; set; }

    public ClassifiableObject? ViewpointCatalog { get; set; }
}
