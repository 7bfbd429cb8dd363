namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Represents a <see cref="DocumentMetadata"/>.
    /// </summary>
    internal class DocumentMetadata
    {
        /// <summary>
        /// Version number of the stored form of the document.
        /// </summary>
        public int StorageVersion { get; set; }
    }
}
