using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Measurement
{
    /// <summary>
    /// Модель запроса на обновление объекта единицы измерений
    /// </summary>
    public class MeasureUnitUpdateRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public int ObjectId { get; set; }
        /// <summary>
        /// Код
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Обозначение
        /// </summary>
        public string Designation { get; set; }
        /// <summary>
        /// Множитель для преобразования в базисную единицу
        /// </summary>
        public double? FromBasicFactor { get; set; }
        /// <summary>
        /// Смещение для преобразования в базисную единицу
        /// </summary>
        public double? FromBasicOffset { get; set; }
        /// <summary>
        /// Код ОКЕИ
        /// </summary>
        public string CodeOkei { get; set; }
        /// <summary>
        /// Международное буквенное обозначение по ОКЕИ
        /// </summary>
        public string InternationalDesignationOkei { get; set; }
        /// <summary>
        /// Международное фиксированное буквенное обозначение
        /// </summary>
        public string InternationalLiteralDesignation { get; set; }
        /// <summary>
        /// Фиксированное буквенное обозначение
        /// </summary>
        public string LiteralDesignation { get; set; }
    }
}
