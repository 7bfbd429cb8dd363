using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyOwner
{
    /// <summary>
    /// Модель запроса на установку внешней формулы провадярцу свойств
    /// </summary>
    public class SetExternalFormulaRequest : WebApiRequest
    {
        /// <summary>
        /// Определение свойств
        /// </summary>
        public IdentifiableObject Definition { get; set; } = new IdentifiableObject();
        
        /// <summary>
        /// Владалец свойств
        /// </summary>
        public IdentifiableObject PropertyOwner { get; set; } = new IdentifiableObject();
    }
}
