namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Represents types of lane definition
    /// </summary>
    public enum LaneDefinitionType
    {
        /// <summary>
        /// Not set raw value
        /// </summary>
        None = 0,
        /// <summary>
        /// Lane definition for execution
        /// </summary>
        Execution,
        /// <summary>
        /// Lane definition for approving
        /// </summary>
        Approving,
        /// <summary>
        /// Lane definition for other cases
        /// </summary>
        Other
    }
}
