namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Represents lane permissions
    /// </summary>
    [Flags]
    public enum LanePermissions
    {
        /// <summary>
        /// No permissions
        /// </summary>
        None = 0,
        /// <summary>
        /// Rights for editing initialization properties
        /// </summary>
        EditingInitializationProperties = 1,
        /// <summary>
        /// Rights for editing properties
        /// </summary>
        EditingProperties = 2,
        /// <summary>
        /// Rights for deleting lane
        /// </summary>
        Deletion = 3
    }
}
