using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    /// <summary>
    /// Элемент сохранения. 
    /// </summary>
    public interface IGroupPropertyOwner : IPropertyOwner, IBaseGroupMember, IAbleToHaveChangeableName, IAbleToHaveDescription, IAbleToBeFavorite, ISubscriber, IClassificationItem
    {
        /// <summary>
        /// Свойства для редактирования.
        /// </summary>
        IGroupPropertyOwnerData Data { get; }

        /// <summary>
        /// Родительская группа.
        /// </summary>
        IMultiGroup OwnerGroup { get; set; }

        /// <summary>
        /// Родительские группы.
        /// </summary>
        IModelCollection<IMultiGroup> ParentGroups { get; }

        /// <summary>
        /// Имя.
        /// </summary>
        IProperty NameProperty { get; }

        /// <summary>
        /// Описание.
        /// </summary>
        IProperty DescriptionProperty { get; }

        /// <summary>
        /// Применимость.
        /// </summary>
        IProperty ApplicabilityProperty { get; }

        /// <summary>
        /// Все каталоги, в который содержится обьект хранения.
        /// </summary>
        IModelCollection<IMultiGroup> AllParentNodes { get; }

        /// <summary>
        /// Список данных сохранения каталогизации
        /// </summary>
        IModelCollection<IMultiCatalogedItem> MultiCatalogedItems { get; }

        /// <summary>
        /// Restricted-list entries that hold this owner. Use IsInRestrictedList to test membership
        /// in one list.
        /// </summary>
        IModelCollection<IRestrictedListGroupPropertyOwnerItem> RestrictedListItems { get; }

        /// <summary>
        /// Pairs with EnableNotificationsRealizedContract. Wrap bulk changes to realized contracts
        /// between the two calls so the pair stays balanced.
        /// </summary>
        void DisableNotificationsRealizedContract();

        void EnableNotificationsRealizedContract();

        /// <summary>
        /// Raises the realized-contract reset event directly, for example after a batch made while
        /// notifications were off.
        /// </summary>
        void EmitEventRealizedContractReset();

        /// <summary>
        /// Метод добавления роли в каталог
        /// Возвращает ссылку на элемент каталогизации 
        /// </summary>
        /// <param name="obj">роль</param>
        /// <returns></returns>
        IMultiCatalogedItem EnsureRoleMultiCatalogNode(IMultiGroup obj);

        /// <summary>
        /// Метод который возвращает ссылку на элемент каталогизации для роли
        /// </summary>
        /// <param name="obj">роль</param>
        /// <returns></returns>
        IMultiCatalogedItem GetRoleMultiCatalogNode(IMultiGroup obj);

        /// <summary>
        /// Метод удаляет со всех каталогов информацию о том, что он содержит объект хранения
        /// </summary>
        /// <param name="obj">Роль</param>
        /// <returns>true, если запись была удалена, false - если элемент не найден</returns>
        bool RemoveRoleMultiCatalogNode(IMultiGroup obj);

        /// <summary>
        /// Moves the owner into the given group. Check CanMoveTo first; it tests the same target
        /// and returns a result instead of acting.
        /// </summary>
        void MoveTo(IMultiGroup value);

        bool CanMoveTo(IMultiGroup value);

        /// <summary>
        /// Copies the owner into the given group under a new name. The callback handles protection
        /// checks, and checkScopes controls whether scopes are validated during the copy.
        /// </summary>
        IGroupPropertyOwner CopyTo(IMultiGroup multiGroup, string nameOfTheCopy, ClassificationItemCopyingOptions coreOptions, ICheckProtectionCallback checkProtectionCallback, bool checkScopes);

        bool IsInRestrictedList(IRestrictedList restrictedList);

        /// <summary>
        /// Unlike IsInRestrictedList, this asks about the current user's access to the list, not
        /// about membership.
        /// </summary>
        bool IsRestrictedListAvailableForCurrentUser(IRestrictedList restrictedList);

        /// <summary>
        /// Gives the realization of the given contract that counts as current for this owner.
        /// </summary>
        IContractRealization GetActualContractRealization(IContract contract);
    }
}
