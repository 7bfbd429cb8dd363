using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    /// <summary>
    /// Matches AddItemRequest but without Description. The typed values are nullable, so an unset
    /// value is null rather than zero or false.
    /// </summary>
    public class RemoveItemRequest : WebApiRequest
    {
        /// <summary>
        /// Определение свойства
        /// </summary>
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Строковое значение опции
        /// </summary>
        public string StringValue { get; set; }

        /// <summary>
        /// Числовое значение опции
        /// </summary>
        public int? IntegerValue { get; set; }

        /// <summary>
        /// Действительное значение опции
        /// </summary>
        public double? DoubleValue { get; set; }

        /// <summary>
        /// Логическое значение опции
        /// </summary>
        public bool? BoolValue { get; set; }
    }
}
