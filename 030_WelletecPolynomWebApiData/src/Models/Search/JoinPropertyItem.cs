using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Данные о значении свойства для тиражирования
    /// </summary>
    public class JoinPropertyItem : PropertyValueItem, IJoinPropertyItem
    {
        /// <summary>
        ///     Признак того, что данное значение свойства будет тиражировано
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
