using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Элемент концепта описания.
    /// </summary>
    public class ConceptPropertySource: IdentifiableObject, IHaveId, IHaveAbsoluteCode
    {
        /// <summary>
        /// Признак того, что данная характеристика задана в родительском концепте.
        /// </summary>
        public bool IsInherited { get; set; }

        /// <summary>
        /// Концепт, которому принадлежит данный элемент.
        /// </summary>
        public IdentifiableObject Concept { get; set; }

        /// <summary>
        /// Признак того, что данная характеристика обязательно должна иметь значение.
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
        /// Признак того, что характеристика добавлена в иерархию как блок параметров (установка перед применением).
        /// Установка перед применением - за счёт этого, можно устанавливать значения в характеристики
        /// перед жизнью объекта(до применения) - перед моделью, например.
        /// </summary>
        public bool IsSetBeforeApplying { get; set; }

        /// <summary>
        /// Признак того, что свойство ReadOnly(только для чтения), которому данная характеристика назначена.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Позиция
        /// </summary> 
        public int Position { get; set; }

        /// <summary>
        /// Значение характеристики, которое будет использовать по умолчанию.
        /// </summary>
        public IdentifiableObject DefaultMeasureUnit { get; set; }

        /// <summary>
        /// Значение характеристики, которое будет использовать по умолчанию.
        /// </summary>
        public IdentifiableObject DefaultPropertyValue { get; set; }

        /// <summary>
        /// Глобальное свойство, на основе которого создана данная характеристика.
        /// </summary>
        public PropertySource PropertySource { get; set; } = new PropertySource();

        /// <summary>
        /// Признак того, видна ли характеристика концепта для выбора.
        /// </summary>
        private bool IsDisplayedForSelectionEnabled { get; }

        /// <summary>
        /// Признак того, доступна ли установка характеристики перед применением.
        /// </summary>
        private bool IsSetBeforeApplyingEnabled { get; }

        /// <summary>
        /// Признак того, что характеристика является обязательной.
        /// </summary>
        private bool IsMandatoryEnabled { get; }

        /// <summary>
        /// Признак того, запрещено ли чтение характеристики.
        /// </summary>
        private bool IsHiddenEnabled { get; }

        /// <summary>
        /// Признак того, что данная характеристика специальная.
        /// </summary> 
        private bool IsSpecialEnabled { get; }

        /// <summary>
        /// Признак того, что данная характеристика уникальная.
        /// </summary> 
        private bool IsUniqueEnabled { get; }

        /// <summary>
        /// Признак того, что данная характеристика должна быть проиндексирована
        /// и учавствовать в полнотекстовом поиске.
        /// </summary>   
        private bool IsIndexableEnabled { get; }

        /// <summary>
        /// Признак того, что значение данной характеристики вычисляемое.
        /// </summary>   
        private bool IsDynamicEnabled { get; }

        /// <summary>
        /// Признак того, что значение характеристики всегда доступно только для чтения (ReadOnly).
        /// </summary>
        private bool IsReadOnlyEnabled { get; }

        /// <summary>
        /// Использовать значени характеристики, по умолчанию.
        /// </summary>
        bool IsDefaultIfEmpty { get; set; }

        /// <summary>
        /// Признак того, что использование значения характеристики, по умолчанию есть возможным.
        /// </summary>
        private bool IsDefaultIfEmptyEnabled { get; }


        /// <summary>
        /// Имя характеристики, устаревшее свойство.
        /// </summary>
        public bool IsNameManuallySet { get; set; }

        /// <summary>
        /// Коллекция формул, доступных для использования в блоке настроек.
        /// </summary>
        public IEnumerable<IdentifiableObject> AllFormulas { get; set; }

        /// <summary>
        /// Название на экране.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Коллекция АК свойств, вложенных в данное.
        /// </summary>
        public IEnumerable<IdentifiableObject> NestedContractPropertySourceWrappers { get; set; }

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }
}
