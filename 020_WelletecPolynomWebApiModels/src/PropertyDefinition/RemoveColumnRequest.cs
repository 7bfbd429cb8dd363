/*
 * Same shape as the column-adding request: a property definition and a column, both
 * IdentifiableObject values that start as new, non-null instances.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    public class RemoveColumnRequest : WebApiRequest
    {
        /// <summary>
        /// Определение свойства
        /// </summary>
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Колонка свойства
        /// </summary>
        public IdentifiableObject ColumnIdentifier { get; set; } = new IdentifiableObject();
    }
}
