using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyOwner
{
    /// <summary>
    /// Модель запроса на установку связанных свойств провадярцу свойств
    /// </summary>
    public class SetLinkedPropertyValuesRequest : WebApiRequest
    {
        /// <summary>
        /// Свойства владельца
        /// </summary>
        public List<LinkedPropertyValueItem> Properties { get; set; } = new List<LinkedPropertyValueItem>();
        /// <summary>
        /// Владелец свойств
        /// </summary>
        public IdentifiableObject PropertyOwner { get; set; } = new IdentifiableObject();
    }
}
