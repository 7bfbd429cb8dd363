/*
 * Pairs an AbsoluteCode string with a nested IIdentifiableObject; serialization through this
 * interface uses the registered CompoundObjectIdentifier, otherwise only these two members.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;


namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CompoundObjectIdentifier))]
public interface ICompoundObjectIdentifier
{
    string AbsoluteCode { get; set; }

    /// <summary>
    /// The nested object is serialized through IIdentifiableObject's own polymorphic settings, so
    /// it carries ObjectId and TypeId.
    /// </summary>
    IIdentifiableObject Identifier { get; set; }
}
