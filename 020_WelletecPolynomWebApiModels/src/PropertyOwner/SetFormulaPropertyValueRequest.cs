using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyOwner
{
    /// <summary>
    /// Модель запроса на установку внешней формулы провадярцу свойств
    /// </summary>
    public class SetFormulaPropertyValueRequest : WebApiRequest
    {
        /// <summary>
        /// Ресурсы владельца
        /// </summary>
        public List<FormulaPropertyValueItem> Properties { get; set; }
        /// <summary>
        /// Владелец ресурсов
        /// </summary>
        public IdentifiableObject PropertyOwner { get; set; }
    }
}
