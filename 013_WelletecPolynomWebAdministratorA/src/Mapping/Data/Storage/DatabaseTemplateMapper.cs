/*
 * Two-way copying between the storage service's `DatabaseTemplate` and the API's
 * `IDatabaseTemplate`. Each direction copies the same five fields, and a null source leaves the
 * destination unchanged.
 */
using Welletec.Polynom.StorageService.DbService.Template;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Mapping.Data.Storage
{
    public static class DatabaseTemplateMapper
    {
        public static void Map(this IDatabaseTemplate dest, DatabaseTemplate? source)
        {
            if (source == null)
            {
                return;
            }

            dest.Name = source.Name;
            dest.Description = source.Description;
            dest.Path = source.Path;
            dest.Size = source.Size;
            dest.DatabaseName = source.DatabaseName;
        }

        /// <summary>
        /// The two `ToDatabaseTemplate` overloads differ only in receiver type, so the static type
        /// of the value decides which direction runs.
        /// </summary>
        public static IDatabaseTemplate ToDatabaseTemplate(this DatabaseTemplate source)
        {
            var target = new Models.Responses.Storage.DatabaseTemplate();
            target.Map(source);
            return target;
        }

        public static void Map(this DatabaseTemplate dest, IDatabaseTemplate? source)
        {
            if (source == null)
            {
                return;
            }

            dest.Description = source.Description;
            dest.DatabaseName = source.DatabaseName;
            dest.Name = source.Name;
            dest.Path = source.Path;
            dest.Size = source.Size;
        }

        /// <summary>
        /// Always creates a new engine `DatabaseTemplate`, so converting back and forth yields
        /// separate objects rather than the original one.
        /// </summary>
        public static DatabaseTemplate ToDatabaseTemplate(this IDatabaseTemplate source)
        {
            var target = new DatabaseTemplate();
            target.Map(source);
            return target;
        }
    }
}
