namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// ManyToMany is set to 4, not the next value 3; keep the explicit number.
    /// </summary>
    public enum LinkDefinitionMultiplicity
    {
        /// <summary>
        /// Связь 1..1
        /// </summary>
        OneToOne,

        /// <summary>
        /// Связь 1..*
        /// </summary>
        OneToMany,

        /// <summary>
        /// Связь *..1
        /// </summary>
        ManyToOne,

        /// <summary>
        /// Связь *..*
        /// </summary>
        ManyToMany = 4,
    }
}
