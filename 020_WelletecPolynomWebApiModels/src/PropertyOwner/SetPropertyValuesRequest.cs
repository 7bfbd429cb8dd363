using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyOwner
{
    /// <summary>
    /// Модель запроса на установку свойств провадярцу свойств
    /// </summary>
    public class SetPropertyValuesRequest : WebApiRequest
    {
        /// <summary>
        /// Свойства
        /// </summary>
        public AblePropertyValues Values { get; set; }
        /// <summary>
        /// Ресурсы владельца
        /// </summary>
        public List<PropertyValueItem> Properties { get; set; }
        /// <summary>
        /// Владелец ресурсов
        /// </summary>
        public IdentifiableObject PropertyOwner { get; set; }
    }
}
