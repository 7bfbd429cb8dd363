/*
 * Classifiable viewpoint with a string Id and an owner group, which defaults to an object with id
 * 0.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification;

public class Viewpoint : ClassifiableObject, ILocateableObject
{
    public string Id { get; set; } = string.Empty;

    public IdentifiableObject OwnerGroup { get; set; } = new();
}
