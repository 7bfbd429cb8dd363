/*
 * Contract for objects carrying an integer icon code and an integer icon color.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public interface IHaveIcon
{
    int IconCode { get; set; }

    int IconColor { get; set; }
}
