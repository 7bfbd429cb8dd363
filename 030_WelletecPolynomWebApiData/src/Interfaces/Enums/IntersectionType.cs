/*
 * An Or or And choice stored in one byte; Or is 0, so it is the default value.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

public enum IntersectionType : byte
{
    Or,
    And
}
