/*
 * Contract for a read-write string Id. Formula implements it with an empty default.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public interface IHaveId
{
    string Id { get; set; }
}
