/*
 * Extends the identifiable object contract with a read-write Name string.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public interface INamedObject : IIdentifiableObject
{
    string Name { get; set; }
}
