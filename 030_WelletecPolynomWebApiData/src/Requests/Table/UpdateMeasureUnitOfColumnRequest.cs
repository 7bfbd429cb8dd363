using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table
{
    /// <summary>
    /// Запрос на обновление единицы измерения, назначенной для колонки
    /// </summary>
    public class UpdateMeasureUnitOfColumnRequest : IUpdateMeasureUnitOfColumnRequest
    {
        /// <inheritdoc />
        public IIdentifiableObject TableColumnDefinition { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject MeasureUnit { get; set; }
    }
}
