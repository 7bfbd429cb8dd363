using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security
{
    /// <summary>
    ///     Настройки пользователя
    /// </summary>
    public class UserOptions : AccessControlObject, IUserOptions
    {
        /// <summary>
        ///     Признак того, что в диалогах выбора элементов отображаются только элементы, подходящие для изменения или
        ///     редактирования открытого конверта
        /// </summary>
        public bool ViewApplicableOnly { get; set; }

        /// <summary>
        ///     Признак того, что результаты изменений из объектоного редактора автоматически применяются без нажатия на кнопку
        ///     “Сохранить”
        /// </summary>
        public bool ObjectsAutoSave { get; set; }

        /// <summary>
        ///     Избранный каталог
        /// </summary>
        public IIdentifiableObject FavoritesCatalog { get; set; }

        /// <summary>
        ///     Дополнительные пользовательские настройки
        /// </summary>
        public IAdditionalUserOptions AdditionalUserOptions { get; set; }

        /// <summary>
        ///     Сохраненные условия поиска
        /// </summary>
        public List<IIdentifiableObject> StoredConditions { get; set; } = new List<IIdentifiableObject>();
    }
}
