/*
 * Numeric id plus object type, comparable with an ObjectIdentifier through IEquatable.
 */
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public interface IIdentifiableObject : IEquatable<ObjectIdentifier>
{
    int ObjectId { get; set; }

    IdentifiableObjectType TypeId { get; set; }
}
