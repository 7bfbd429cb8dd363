using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyOwner
{
    /// <summary>
    /// Запрос для установки собственного значения связанного свойства
    /// </summary>
    public class LinkedPropertyValueRequest: WebApiRequest
    {
        /// <summary>
        /// Владелец связанного свойства
        /// </summary>
        public IdentifiableObject PropertyOwner { get; set; } = new IdentifiableObject();
        /// <summary>
        /// Связанный элемент
        /// </summary>
        public IdentifiableObject LinkedElement { get; set; } = new IdentifiableObject();
        /// <summary>
        /// Определение свойства, к свойствам которого произойдет обращение
        /// </summary>
        public IdentifiableObject PropertyDefinition { get; set; } = new IdentifiableObject();
    }
}
