using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary> Элемент, содержащий дополнительные параметры пользовательских настроек</summary>
    public interface IPropertiesAdditionalUserOptionsData : IAdditionalUserOptionsData
    {
        #region Properties

        /// <summary> подходит для всех ограниченных списков</summary>
        bool IsSuitableForAllRestrictedLists { get; set; }

        /// <summary> доступ ко всем записям разрешен</summary>
        bool IsWithoutAllRestrictedLists { get; set; }

        /// <summary> список данных</summary>
        ICoreObjectWrapperCollection<IAdditionalUserOptionsRestrictedListRolesData> AdditionalUserOptionsRestrictedListRolesData { get; }

        /// <summary> список ролей ограниченный списков</summary>
        ICoreObjectWrapperCollection<IRestrictedListRoleData> RestrictedListRoles { get; }
        #endregion

        #region Methods

        /// <summary> Проверить наличность роли</summary>
        /// <param name="obj">обджект списка ролей</param>
        /// <returns></returns>
        IAdditionalUserOptionsRestrictedListRolesData EnsureRoleRestrictedListRoles(IRestrictedListRoleData obj);

        /// <summary> Возвращает список ролей по обджекту</summary>
        /// <param name="obj">обджект списка ролей</param>
        /// <returns></returns>
        IAdditionalUserOptionsRestrictedListRolesData GetRoleRestrictedListRoles(IRestrictedListRoleData obj);

        /// <summary> Удалить обджект роли</summary>
        /// <param name="obj">обджект списка ролей</param>
        /// <returns></returns>
        bool RemoveRoleRestrictedListRoles(IRestrictedListRoleData obj);

        #endregion
    }
}
