using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Measurement
{
    /// <summary>
    /// Модель запроса на обновление объекта группы единиц измерений
    /// </summary>
    public class MeasureEntityUpdateRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public int ObjectId { get; set; }
        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Код
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Базисная единица
        /// </summary>
        public IdentifiableObject BasicUnit { get; set; }
    }
}
