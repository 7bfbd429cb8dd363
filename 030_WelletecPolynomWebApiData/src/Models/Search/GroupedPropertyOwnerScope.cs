using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Группа взаимодействия с владельцами свойств
    /// </summary>
    public class GroupedPropertyOwnerScope : IGroupedPropertyOwnerScope
    {
        /// <summary>
        ///     Тип пересечения
        /// </summary>
        public bool IntersectionType { get; set; }

        /// <summary>
        ///     Ссылки на группы взаимодействия с владельцами свойств
        /// </summary>
        public List<IIdentifiableObject> OwnerScopes { get; set; } = new List<IIdentifiableObject>();

        /// <summary>
        ///     Группы взаимодействия с владельцами свойств
        /// </summary>
        public List<IGroupedPropertyOwnerScope> GroupedOwnerScopes { get; set; } =
            new List<IGroupedPropertyOwnerScope>();
    }
}
