using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    /// <summary>
    /// Publishes changes so that the aggregate flags of the parent options can follow.
    /// </summary>
    public interface IUserOptionsForRestrictedList : IPublisher, IStoreable
    {
        IRestrictedList RestrictedList { get; }
        IRestrictedListUserOptions RestrictedListUserOptions { get; }
        /// <summary>
        /// Доступен ли список пользователю
        /// </summary>
        bool IsEnabled { get; set; }
        /// <summary>
        /// Объект обязан быть включенным для пользователя (при установке IsMandatory=true, IsEnabled=true) и при этом не может его отключить
        /// </summary>
        bool IsMandatory { get; }
    }
}
