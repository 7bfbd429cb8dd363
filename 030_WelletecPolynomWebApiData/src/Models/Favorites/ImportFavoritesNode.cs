/*
 * Holds one favorites node for import: its identity, parent link, icon settings, system flag,
 * access rights and applicability, plus a factory for a blank node.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Favorites
{
    public class ImportFavoritesNode : NamedObject, IImportFavoritesNode
    {
        public string Id { get; set; }

        public IIdentifiableObject Parent { get; set; }

        public int IconCode { get; set; }

        public int? IconColor { get; set; }

        public bool IsSystemObject { get; set; }

        public AccessRights AccessRight { get; set; }
        public Applicability Applicability { get; set; }

        /// <summary>
        /// Each read builds a new instance whose properties keep their type defaults, so changing
        /// one result never affects another.
        /// </summary>
        public static IImportFavoritesNode DefaultObject => new ImportFavoritesNode();

    }
}
