/*
 * Stored as ushort. Its order differs from the definition codes in IdentifiableObjectType: for
 * example, Integer is 11 here but 7 there.
 */
namespace Welletec.Polynom.Web.Api.Data.Definition;

public enum PropertyDataType : ushort
{
    Null = 0,
    Double = 1,
    String = 2,
    Boolean = 3,
    Color = 4,
    Optic = 5,
    DateTime = 6,
    Image = 7,
    Rtf = 8,
    Enum = 9,
    Set = 10,
    Integer = 11,
    Binary = 12,
    Guid = 13,
    EnumBool = 14,
    EnumDouble = 15,
    EnumInt = 16,
    EnumString = 17,
    Table = 18
}
