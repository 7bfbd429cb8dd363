/*
 * Contract for objects exposing a read-write AbsoluteCode string property.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public interface IHaveAbsoluteCode
{
    string AbsoluteCode { get; set; }
}
