namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// Groups the property types that can be compared with each other. Each PropertyDefinitionType
    /// belongs to one group.
    /// </summary>
    public enum PropertyDefinitionMixedComparisonType : uint
    {
        None = 0,
        Binary = 1,
        BooleanBased = 2,  //Boolean, EnumBool;        
        Color = 3,
        DateTime = 4,
        TextBased = 5,  //String, Rtf, Enum, EnumString;        
        Image = 6,
        Numeric = 7,  //Double, EnumDouble, Integer, EnumInt;
        Optical = 8,
        Guid = 9,
        Table = 10
    }
}
