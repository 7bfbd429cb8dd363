/*
 * Describes one database template by name, description, database name, path and size.
 * StorageRepository.GetTemplates returns a list of these, and CreateFromTemplate converts one back
 * into the database service's own template type.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class DatabaseTemplate : IDatabaseTemplate
    {
        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string Description { get; set; }

        /// <inheritdoc/>
        public string DatabaseName { get; set; }

        /// <inheritdoc/>
        public string Path { get; set; }

        /// <inheritdoc/>
        public int Size { get; set; }
    }
}
