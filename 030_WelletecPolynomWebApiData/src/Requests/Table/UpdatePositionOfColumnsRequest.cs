using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table
{
    /// <summary>
    /// Запрос на обновление колонок таблицы в указанном в структуре элементе
    /// </summary>
    public class UpdatePositionOfColumnsRequest : WebApiRequest, IUpdatePositionOfColumnsRequest
    {
        /// <inheritdoc />
        public IIdentifiableObject StructureItem { get; set; }

        /// <inheritdoc />
        public List<IIdentifiableObject> TableColumnDefinitions { get; set; } = new ();
    }
}
