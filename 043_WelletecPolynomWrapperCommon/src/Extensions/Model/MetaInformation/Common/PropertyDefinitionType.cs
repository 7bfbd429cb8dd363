/*
 * Numbers each property definition type from 1 to 21, with None at 0 and the enumerated variants
 * at 14 to 17; renumbering or reordering members changes which type any stored or compared number
 * maps to.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// Типы определения свойств
    /// </summary>
    public enum PropertyDefinitionType : uint
    {
        None = 0,
        Binary = 1,
        Boolean = 2,
        Color = 3,
        DateTime = 4,
        Enum = 5,
        Set = 6,
        Image = 7,
        Double = 8,
        Integer = 9,
        Optical = 10,
        Rtf = 11,
        String = 12,
        Guid = 13,
        EnumBool = 14,
        EnumDouble = 15,
        EnumInt = 16,
        EnumString = 17,
        Table = 18,
        // Members the application server's callers use.
        Money = 19,
        Text = 20,
        Money2 = 21
    }
}
