using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    /// <summary>
    /// Only one of the typed value fields is normally relevant. They are nullable so that an unused
    /// type is sent as null rather than as zero or false.
    /// </summary>
    public class AddItemRequest : WebApiRequest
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

        /// <summary>
        /// Описание опции
        /// </summary>
        public string Description { get; set; }
    }
}
