using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    /// <summary>
    /// Per-user restricted list settings; the two "all" flags cover the cases where no list needs
    /// checking one by one.
    /// </summary>
    public interface IRestrictedListUserOptions : IAdditionalUserOptions
    {
        IRestrictedListUserOptionsData Data { get; }
        /// <summary>
        /// Пользователю подходят все ограниченные списки
        /// </summary>
        bool IsSuitableForAllRestrictedLists { get; set; }
        /// <summary>
        /// У пользователя нет ни одного ограниченного списка
        /// </summary>
        bool IsWithoutAllRestrictedLists { get; set; }
        /// <summary>
        /// Read-only; derived from the IsEnabled flags of the per-list options.
        /// </summary>
        bool IsThereAnyEnabledRestrictedList { get; }
        IModelCollection<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists { get; }
        IUser User { get; }
    }
}
