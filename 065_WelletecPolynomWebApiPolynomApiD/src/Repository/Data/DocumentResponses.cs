using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Applicability = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.Applicability;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// The serial numbers of a document or viewpoint as GetSerialNumbers answers them.
/// </summary>
public class SerialNumbersResponse : SerialNumbers, ISerialNumbersResponse
{
    public static SerialNumbersResponse From(Welletec.Polynom.Api.ISerialNumbers source) => new()
    {
        GroupNumber = source.GroupNumber,
        CatalogNumber = source.CatalogNumber,
        ReferenceNumber = source.ReferenceNumber,
        VaultNumber = source.VaultNumber
    };
}

/// <summary>
/// The answer of DeleteMany: the objects deleted (all of them, or none when one failed).
/// </summary>
public class DeleteManyResponse : IDeleteManyResponse
{
    public List<Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject> Deleted { get; set; } = [];
}

/// <summary>
/// A viewpoint group as the viewpoint group data service returns it.
/// </summary>
public class ViewpointGroupModel : ClassifiableGroup, IViewpointGroup
{
    public string Id { get; set; } = string.Empty;

    public string? ClassId { get; set; }

    public string Location { get; set; } = string.Empty;

    public Applicability Applicability { get; set; } = Applicability.Unknown;
}

/// <summary>
/// Members the client API's objects carry on their own classes and not on the interfaces.
/// </summary>
internal static class ClientApiMembers
{
    /// <summary>The object's default location (GetDefaultLocation of its class).</summary>
    public static string DefaultLocationOf(Welletec.Polynom.Api.IApiObject apiObject)
        => (string)apiObject.GetType().GetMethod("GetDefaultLocation", Type.EmptyTypes)!.Invoke(apiObject, null)!;
}
