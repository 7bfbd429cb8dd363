/*
 * Plain settable data holder for IGetTemplateRequest, carrying an object id, an object type and a
 * flag, with no logic or validation.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <summary>
/// Unset properties keep C# defaults: ObjectId is 0, TypeId is the enum's zero value, and
/// AllowedApplicability is false.
/// </summary>
public class GetTemplateRequest : IGetTemplateRequest
{
    /// <inheritdoc />
    public int ObjectId { get; set; }

    /// <inheritdoc />
    public Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType TypeId { get; set; }

    /// <inheritdoc />
    public bool AllowedApplicability { get; set; }
}
