/*
 * Applicability levels run from Forbidden 0 to Allowed 2, and further names with their own values
 * follow them.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

public enum Applicability
{
    Forbidden = 0,
    PartiallyAllowed = 1,
    Allowed = 2,

    // Names the web models use.
    Unknown = -1,
    /// <summary>
    /// Applicable has the same value 2 as Allowed, so the two compare equal and a stored value
    /// cannot tell them apart.
    /// </summary>
    Applicable = Allowed,
    Computer = 3,
    Revision = 4
}
