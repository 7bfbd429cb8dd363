using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    /// <summary>
    /// Элемент каталога мультисвойств
    /// </summary>
    public interface IMultiCatalogedItem : ILinkable, ILocateableApiObject, IAbleToHaveId, IDeleteableWithPreparing, IAbleToBeRecent, IAbleToHaveName, IAbleToBeFavorite, IPropertyOwner, IClassificationItem
    {
        /// <summary>
        /// Данные
        /// </summary>
        IMultiCatalogedItemData Data { get; }

        /// <summary>
        /// Собственник свойств
        /// </summary>
        IGroupPropertyOwner GroupPropertyOwner { get; set; }

        /// <summary>
        /// Группа многообразия
        /// </summary>
        IMultiGroup MultiGroup { get; set; }
    }
}
