namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Flag options for "Is linked with objects" condition
    /// </summary>
    public enum LinkedWithOptions
    {
        /// <summary>
        /// Linked with any object
        /// </summary>
        Any,
        /// <summary>
        /// Linked with all objects
        /// </summary>
        All,
        // Members the application server's callers use.
        None,
        WithNested
    }
}
