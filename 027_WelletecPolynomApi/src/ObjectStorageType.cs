namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Indicates how a new data entity will be stored to data source.
    /// </summary>
    public enum ObjectStorageType : byte
    {
        /// <summary>
        /// Permanent storage. A data entity and all dependent data will be recorded when clienet application confirming that 
        /// changes of all properties and dependent data are applicable.
        /// </summary>
        Persistent = 0,
        /// <summary>
        /// Temporary storage, controlled by client application (so not working with batch scripts). Temporary objects may be created, edited and deleted in RAM on client side only 
        /// and marshalled to data source on user's permission.
        /// </summary>
        Transient = 1,
        /// <summary>
        /// Permanent storage, controlled by client application (so not working with batch scripts). Permanent objects may be created, edited and deleted in RAM on client side 
        /// and marshalled to data source not over using scripts and not over using explicit data controller from remote client application, but in technoligy ivisible to developer.
        /// </summary>
        Permanent = 2,
        // Members the application server's callers use.
        New = 3,
        RevisionObject = 4,
        BinaryObject = 5,
        Temporary = 6
    }
}
