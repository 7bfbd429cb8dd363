namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Values are single bits (0, 1, 2, 4, 8) although the enum has no [Flags]; None, being 0,
    /// cannot be tested with HasFlag.
    /// </summary>
    public enum LinkEndMultiplicity
    {
        /// <summary>
        /// - "-" The link end is forbidden to contribute to the link instance.
        /// </summary>
        None = 0,

        /// <summary>
        /// - "1" The link end is mandatory to contribute to the link instance
        /// </summary>
        One = 1,

        /// <summary>
        /// - "1..*" The link end is mandatory to contribute to the link instance and may be multiple
        /// </summary>
        OneOrMany = 2,

        /// <summary>
        /// - "0..1" The link end is optional to contribute to the link instance 
        /// </summary>
        ZeroOrOne = 4,

        /// <summary>
        /// - "0..*" The link end is optional to contribute to the link instance and may be multiple
        /// </summary>
        ZeroOrMany = 8,
    }
}
