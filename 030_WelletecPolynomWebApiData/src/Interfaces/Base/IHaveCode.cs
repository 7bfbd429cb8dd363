/*
 * Contract for objects exposing a read-write Code string property.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public interface IHaveCode
{
    string Code { get; set; }
}
