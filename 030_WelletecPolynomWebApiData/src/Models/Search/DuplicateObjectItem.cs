using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Класс, содержащий информацию о тиражированном объекте
    /// </summary>
    public class DuplicateObjectItem : IdentifiableObject, IDuplicateObjectItem
    {
        /// <summary>
        ///     Признак того, что тиражинованный объект является основным
        /// </summary>
        public bool IsOriginal { get; set; }

        /// <summary>
        ///     Признак того, что тираж, содержащий этот элемент, включен
        /// </summary>
        public bool IsChecked { get; set; }

        /// <inheritdoc />
        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }
    }
}
