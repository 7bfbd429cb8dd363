/*
 * Request carrying a property definition and a column, each as an IdentifiableObject that starts
 * as a new instance, so neither is null unless a caller assigns null.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    public class AddColumnRequest : WebApiRequest
    {
        /// <summary>
        /// Определение свойства
        /// </summary>
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Колонка материала
        /// </summary>
        public IdentifiableObject ColumnIdentifier { get; set; } = new IdentifiableObject();
    }
}
