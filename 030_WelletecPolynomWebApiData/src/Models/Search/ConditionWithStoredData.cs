using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Класс хранит информацию об условии поиска
    /// </summary>
    public class ConditionWithStoredData : IConditionWithStoredData
    {
        /// <summary>
        ///     Условие поиска
        /// </summary>
        public ISearchCondition SearchCondition { get; set; }

        /// <summary>
        ///     Сохраненное поисковое значение
        /// </summary>
        public IPropertyValue StoredValue { get; set; }

        /// <summary>
        ///     Выбранная поисковая операция
        /// </summary>
        public int SelectedOperation { get; set; }

        /// <summary>
        ///     Выбранные настройки поисковой операции
        /// </summary>
        public int SelectedOptions { get; set; }
    }
}
