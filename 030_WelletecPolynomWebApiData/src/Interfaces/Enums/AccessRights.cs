/*
 * Access rights are distinct powers of two, so they can be combined with bitwise OR, and None is
 * 0.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

public enum AccessRights
{
    None = 0,
    Read = 1,
    Write = 2,
    CreateAndDelete = 4
}
