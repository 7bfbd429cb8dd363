namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Stored as ushort; codes 0x00..0x12 are fixed and new kinds must take new codes.
    /// </summary>
    public enum PropertyType : ushort
    {
        Null = 0x00,
        Double = 0x01,
        String = 0x02,
        Boolean = 0x03,
        Color = 0x04,
        Optic = 0x05,
        DateTime = 0x06,
        Image = 0x07,
        Rtf = 0x08,
        Enum = 0x09,
        Set = 0x0A,
        Integer = 0x0B,
        Binary = 0x0C,
        Guid = 0x0D,
        EnumBool = 0x0E,
        EnumDouble = 0x0F,
        EnumInt = 0x10,
        EnumString = 0x11,
        Table = 0x12,

        // No type given (an update that leaves the type as it is).
        Undefined = 0xFFFF,
    }
}
