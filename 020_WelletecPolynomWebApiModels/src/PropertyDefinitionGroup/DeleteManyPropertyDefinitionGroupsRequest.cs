using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinitionGroup
{
    /// <summary>
    /// Запрос на удаление нескольких групп свойств
    /// </summary>
    public class DeleteManyPropertyDefinitionGroupsRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификаторы групп свойств
        /// </summary>
        public List<int> GroupIds { get; set; } = new List<int>();
    }
}
