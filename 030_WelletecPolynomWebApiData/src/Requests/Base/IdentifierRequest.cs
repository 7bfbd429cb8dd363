using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Base;

/// <summary>
/// A request about one object, named by its type and object id.
/// </summary>
public class IdentifierRequest : WebApiRequest, IIdentifierRequest
{
    public static IdentifierRequest DefaultIdentifier => Create(0, IdentifiableObjectType.None);

    public static IdentifierRequest Create(int objectId, IdentifiableObjectType typeId)
    {
        return new IdentifierRequest { ObjectId = objectId, TypeId = typeId };
    }

    public int ObjectId { get; set; }

    public IdentifiableObjectType TypeId { get; set; }

    public bool Equals(ObjectIdentifier other) => ObjectIdentifier.Create(TypeId, ObjectId).Equals(other);

    public bool Equals(IIdentifiableObject? other) => other is not null && ObjectId == other.ObjectId && TypeId == other.TypeId;
}

public class DeleteRequest : IdentifierRequest, IDeleteRequest
{
}

public class GetByIdRequest : IdentifierRequest, IGetByIdRequest
{
}

public class UpdateRequest : IdentifierRequest, IUpdateRequest
{
}
