using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    /// <summary> Элемент, содержащий дополнительные параметры пользовательских настроек</summary>
    public interface IPropertiesAdditionalUserOptions : IModelObject, IAdditionalUserOptions
    {
        #region Properties

        /// <summary>Подходит для всех ограниченных списков</summary>
        bool IsSuitableForAllRestrictedLists { get; set; }
       
        /// <summary>Доступ ко всем записям разрешен</summary>
        bool IsWithoutAllRestrictedLists { get; set; }

        /// <summary> Настройки по ограничениям</summary>
        IModelCollection<IUserOptionsForRestrictedList> UserOptionsForRestrictedLists { get; }

        /// <summary>пользователь</summary>
        IUser User { get; }

        /// <summary> пользовательских настройки</summary>
        Polynom.Wrapper.Security.Extensions.Model.IUserOptions UserOptions { get; }

        #endregion
    }
}
