using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Данные о ссылке, которая идет к тиражинованному элементу
    /// </summary>
    public class JoinLinkItem : IJoinLinkItem
    {
        /// <summary>
        ///     Ссылки на концевика ссылок, которые ссылаются на тиражированный элемент
        /// </summary>
        public IIdentifiableObject LinkDefinitionEnd { get; set; }

        /// <summary>
        ///     Признак того, что тираж, содержащий этот элемент, является основным
        /// </summary>
        public bool IsOriginal { get; set; }

        /// <summary>
        ///     Признак того, что тираж, содержащий этот элемент, включен
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        ///     Тиражированные элементы
        /// </summary>
        public List<IDuplicateObjectItem> LinkedElements { get; set; } = new List<IDuplicateObjectItem>();
    }
}
