using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinitionGroup
{
    /// <summary>
    /// Запрос на создание группы свойств
    /// </summary>
    public class CreatePropertyDefinitionGroupRequest : WebApiRequest
    {
        /// <summary>
        /// Имя группы
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Родительский объект
        /// </summary>
        public IdentifiableObject ParentObject { get; set; } = new IdentifiableObject();
    }
}
