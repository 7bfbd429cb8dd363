using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.ValueData;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// <see cref="ContractProperty"/> свойство АК.
    /// Определяет свойства каждого элемента в АК.
    /// </summary>
    public class ContractProperty: IdentifiableObject, IHaveAbsoluteCode
    {
        /// <summary>
        /// Тип данных свойства <see cref="ContractProperty"/>.
        /// </summary>
        public PropertyDataType DataType { get; set; }

        /// <summary>
        /// <see cref="PropertyDefinition"/> определение свойства.
        /// </summary>
        public IdentifiableObject Definition { get; set; }

        /// <summary>
        /// Значение по умолчанию <see cref="PropertyValueData"/>.
        /// </summary>
        public PropertyValueData DefaultValue { get; set; }

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }

        /// <summary>
        /// Признак того, что данное свойство является обязательным.
        /// </summary>
        public bool IsMandatory { get; set; }

        /// <summary>
        /// Признак того, что чтение характеристики запрещено.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Признак того, что динамический -> специальный	В специальную характеристику нельзя
        /// вводить значение через данную характеристику. Значение присваивается по формуле при
        /// экспорте. Специальная характеристика автоматически становится связанной.
        /// </summary>
        public bool IsSpecial { get; set; }

        /// <summary>
        /// Если признак установлен, то в данный момент создания данного документа нельзя создать другой
        /// документ с таким же значение данной характеристики.
        /// </summary>
        public bool IsUnique { get; set; }

        /// <summary>
        /// Признак того, что данная характеристика должна быть проиндексирована
        /// и учавствовать в полнотекстовом поиске.
        /// </summary>
        public bool IsIndexable { get; set; }

        /// <summary>
        /// Признак того, что значение данной характеристики вычисляемое.
        /// </summary>
        public bool IsDynamic { get; set; }

        /// <summary>
        /// Признак того, что характеристика задействована в процедурах создания выборки данных.
        /// </summary>
        public bool IsDisplayedForSelection { get; set; }

        /// <summary>
        /// Признак того, что характеристика добавлена в иерархию как блок параметров 
        /// (установка перед применением).
        /// Установка перед применением - за счёт этого, можно устанавливать значения в характеристики
        /// перед жизнью объекта(до применения) - перед моделью, например.
        /// </summary>
        public bool IsSetBeforeApplying { get; set; }

        /// <summary>
        /// Признак того, что свойство ReadOnly(только для чтения), которому данная характеристика назначена.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Использовать значени характеристики, по умолчанию.
        /// </summary>
        public bool IsDefaultIfEmpty { get; set; }

        /// <summary>
        /// Признак того, что свойства созданы автоматически
        /// первой загрузкой стандартной промышленной поставки пользователем, после внесения
        /// изменений в автоматически созданное наименование свойства.
        /// </summary>
        public bool IsNameManuallySet { get; set; }

        /// <summary>
        /// Позиция
        /// </summary> 
        public int Position { get; set; }

        /// <summary>
        /// <see cref="Owner"/> владелец.
        /// </summary>
        public IdentifiableObject Owner { get; set; } = new IdentifiableObject();
    }
}
