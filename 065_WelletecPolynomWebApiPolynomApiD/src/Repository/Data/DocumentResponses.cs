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
/// The pieces of a create-with-values request that documents and viewpoints share with elements: the new
/// object's name among the values, and the values written to it through the property owner data service.
/// </summary>
internal static class CreateWithValues
{
    /// <summary>The string value the request gives to the Name property definition (empty when none).</summary>
    public static string NameValue(Welletec.Polynom.Api.ISession session,
        List<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.IPropertyValueItem>? properties,
        Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base.IAblePropertyValuesRequest? values)
    {
        var nameDefinition = session.Objects.GetKnownPropertyDefinition(Welletec.Polynom.Api.KnownPropertyDefinitionKind.Name);
        var item = properties?.FirstOrDefault(p => p.Definition != null && p.Value != null
            && p.Definition.ObjectId == nameDefinition.ObjectId
            && (int)p.Definition.TypeId == (int)nameDefinition.ObjectType);
        var strings = values?.StringProperties.GetValueOrDefault();
        return strings?.FirstOrDefault(v => v.ObjectId == item?.Value!.ObjectId && v.TypeId == item.Value.TypeId)?.Value
               ?? string.Empty;
    }

    /// <summary>The request that writes the values to the new object.</summary>
    public static Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner.SetPropertyValuesRequest Request(int objectId,
        Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType typeId,
        List<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.IPropertyValueItem>? properties,
        List<Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject>? addedOwnConcepts,
        Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base.IAblePropertyValuesRequest values) => new()
    {
        Owner = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.IdentifiableObject.Create(objectId, typeId),
        Values = values,
        Properties = properties ?? new(),
        AddedOwnConcepts = addedOwnConcepts ?? new(),
        DeletedOwnConcepts = new(),
        DeletedOwnProperties = new(),
        DeletedDynamicProperties = new()
    };
}
