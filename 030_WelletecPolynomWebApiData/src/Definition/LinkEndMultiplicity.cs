/*
 * Bit values do not follow declaration order: OneOrMany is 2 and ZeroOrOne is 4.
 */
namespace Welletec.Polynom.Web.Api.Data.Definition;

public enum LinkEndMultiplicity
{
    None = 0,
    One = 1 << 0,
    ZeroOrOne = 1 << 2,
    OneOrMany = 1 << 1,
    ZeroOrMany = 1 << 3,
}
