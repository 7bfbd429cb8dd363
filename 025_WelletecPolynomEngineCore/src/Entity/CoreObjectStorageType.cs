namespace Welletec.Polynom.Engine.Core.Entity
{
    /// <summary>
    /// Storage lifetime of a core object, mirrored by flags in CoreObjectFlags.
    /// </summary>
    public enum CoreObjectStorageType
    {
        Persistent,
        Transient,
        Permanent,
        // Members the application server's callers use.
        New
    }
}
