using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    /// <summary>
    /// Every flag is a nullable bool, so null can mean unchanged instead of false. Values has no
    /// initializer and is null when omitted.
    /// </summary>
    public class UpdateColumnRequest : WebApiRequest
    {
        /// <summary>
        /// Определение свойства
        /// </summary>
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Колонка свойства
        /// </summary>
        public IdentifiableObject ColumnIdentifier { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Имя колонки
        /// </summary>
        public string NameInTable { get; set; }

        /// <summary>
        /// Значения свойств
        /// </summary>
        public AblePropertyValues Values { get; set; }

        /// <summary>
        /// Задавать значение по умолчанию, если колонка оставлена пустой
        /// </summary>
        public bool? IsDefaultIfEmpty { get; set; }

        /// <summary>
        /// Обязательно для заполнения
        /// </summary>
        public bool? IsMandatory { get; set; }

        /// <summary>
        /// Уникальное значение
        /// </summary>
        public bool? IsUnique { get; set; }

        /// <summary>
        /// Уникальное в таблице
        /// </summary>
        public bool? IsUniqueInTable { get; set; }

        /// <summary>
        /// Динамичное
        /// </summary>
        public bool? IsDynamic { get; set; }

        /// <summary>
        /// Индексируемое
        /// </summary>
        public bool? IsIndexable { get; set; }

        /// <summary>
        /// Скрытое
        /// </summary>
        public bool? IsHidden { get; set; }

        /// <summary>
        /// Только для чтения
        /// </summary>
        public bool? IsReadOnly { get; set; }
    }
}
