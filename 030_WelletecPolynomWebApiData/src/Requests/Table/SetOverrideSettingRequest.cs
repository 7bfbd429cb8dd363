using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table
{
    /// <summary>
    /// Тело запроса на установку признака индивидуальной настройки
    /// </summary>
    public class SetOverrideSettingRequest : ISetOverrideSettingRequest
    {
        /// <summary>
        /// Идентификатор элемента структуры
        /// </summary>
        public IIdentifiableObject StructureItem { get; set; }

        /// <summary>
        /// Признак инвидидуальной настройки
        /// </summary>
        public bool IsOverridden { get; set; }
    }
}
