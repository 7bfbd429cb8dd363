using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    /// <summary>
    /// Группа в каталоге мультисвойств
    /// </summary>
    public interface IMultiGroup : IBaseGroup, IReferenceEntry, IAbleToHaveChangeableName, IAbleToHaveDescription, IModelObject, ISubscriber, IBaseGroupOwner, IAbleToHaveIcon, IAbleToHaveClassId, IConceptAppointer, IFormulaAppointer, IOwnerScope, IPropertyOwnerScope, IGroupWithSecurity, IStructureItemWithTableSettings, IDeleteable, IInNeedToCompleteCreate, IStructureItem
    {
        IMultiGroupData Data { get; }

        /// <summary>
        /// Каталог, к которому относится эта группа.
        /// </summary>
        IMultiCatalog ParentCatalog { get; set; }

        /// <summary>
        /// Родительская группа
        /// </summary>
        IMultiGroup ParentGroup { get; set; }

        /// <summary>
        /// Многообразие элементов группы.
        /// </summary>
        IModelCollection<IGroupPropertyOwner> MultiCatalogedElement { get; }

        /// <summary>
        /// Список отфильтрованных элементов.
        /// </summary>
        IModelCollection<IGroupPropertyOwner> AllFilteredElements { get; }

        /// <summary>
        /// Список отфильтрованных элементов.
        /// </summary>
        IModelCollection<IGroupPropertyOwner> FilteredElements { get; }

        /// <summary>
        /// Список мультикаталогированных элементов.
        /// </summary>
        IModelCollection<IMultiCatalogedItem> FilteredMultiCatalogedItems { get; }

        /// <summary>
        /// Список отсортированных элементов.
        /// </summary>
        IModelCollection<IAbleToHaveName> FilteredItemsOrdered { get; }

        /// <summary>
        /// Список мультикаталогизированных элементов.
        /// </summary>
        IModelCollection<IMultiCatalogedItem> MultiCatalogedItems { get; }

        /// <summary>
        /// Элементы группы в своем порядке.
        /// </summary>
        IModelCollection<IGroupPropertyOwner> GroupElements { get; }

        /// <summary>
        /// Элементы группы в своем порядке.
        /// </summary>
        IModelCollection<IGroupPropertyOwner> ChildElements { get; }

        /// <summary>
        /// Группы в своем порядке.
        /// </summary>
        IModelCollection<IMultiGroup> ChildNodes { get; }

        /// <summary>
        /// Read-only statistic items for this group. The list cannot be changed through this
        /// property.
        /// </summary>
        IReadOnlyList<IStatisticItem> Statistic { get; }

        /// <summary>
        /// Коллекция отфильтрованных групп.
        /// </summary>
        IModelCollection<IMultiGroup> FilteredGroups { get; }

        /// <summary>
        /// Создание связи между экзмеляром и договором. \\ Факт подписания.
        /// </summary>
        void RealizeMandatoryContractsFor(IGroupPropertyOwner groupPropertyOwner);

        /// <summary>
        /// Создание обьекта хранения для многообразия. \\ Фабрика.
        /// </summary>
        /// <param name="id">Id создаваемого объекта</param>
        /// <param name="name">Имя создаваемого объекта</param>
        /// <param name="protection">Защита создаваемого объекта</param>
        /// <returns>Созданный объект хранения</returns>
        IGroupPropertyOwner CreateGroupPropertyOwner(Guid id, string name, byte protection);

        /// <summary>
        /// Создание обьекта хранения для многообразия. \\ Фабрика.
        /// </summary>
        /// <param name="name">Имя создаваемого объекта</param>
        /// <param name="protection">Защита создаваемого объекта</param>
        /// <returns>Созданный объект хранения</returns>
        IGroupPropertyOwner CreateGroupPropertyOwner(string name, byte protection);

        /// <summary>
        /// Добавление обьекта хранения в каталог. \\ Причина изменения - каталогизация.
        /// </summary>
        /// <param name="obj">Объект хранения</param>
        /// <param name="multiCatalogedItemId">id <see cref="IMultiCatalogedItem"/></param>
        /// <returns></returns>
        IMultiCatalogedItem EnsureRoleMultiCatalogedElement(IGroupPropertyOwner obj, Guid? multiCatalogedItemId = null);

        /// <summary>
        /// Получение обьекта хранения из каталога.  \\ Получение обьекта хранения. Классификация.
        /// </summary>
        /// <param name="obj">Объект хранения </param>
        /// <returns>Элемент каталогизации</returns>
        IMultiCatalogedItem GetRoleMultiCatalogedElement(IGroupPropertyOwner obj);

        /// <summary>
        /// Удаление обьекта хранения из каталога. \\ Изменение состава. Причина - каталогизация.
        /// </summary>
        /// <param name="obj">Объект хранения</param>
        /// <returns></returns>
        bool RemoveRoleMultiCatalogedElement(IGroupPropertyOwner obj);

        /// <summary>
        /// Исключить элемент с многообразия в этом каталоге.\\ Исключение обьекта из группы или каталога.
        /// </summary>
        /// <param name="element">Представление элемента.</param>
        /// <param name="useValidation">id подтверждения.</param>
        /// <returns></returns>
        bool ExcludeMultiCatalogedElement(IGroupPropertyOwner element, bool useValidation = true);

        /// <summary>
        /// Исключить элемент с многообразия в этом каталоге.\\ Изменение состава. Причина - каталогизация.
        /// </summary>
        /// <param name="multiCatalogedItem">Объект хранения, который каталогизируется</param>
        bool RemoveMultiCatalogedItem(IMultiCatalogedItem multiCatalogedItem);

        /// <summary>
        /// Получить полный список элементов с учетом дочерних групп.\\ Получение списка элементов.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IGroupPropertyOwner> GetAllFilteredElements();

        /// <summary>
        /// Создать представление элемента. \\ Фабрика.
        /// </summary>
        /// <param name="groupPropertyOwner">Объект, которые каталогизируется</param>
        /// <param name="multiCatalogedItemId"></param>
        /// <returns></returns>
        IMultiCatalogedItem CreateMultiCatalogedElement(IGroupPropertyOwner groupPropertyOwner, Guid? multiCatalogedItemId = null);

        /// <summary>
        /// Проверяет можно ли создать представление элемента в этом каталоге, не учитывая его родительские каталоги.\\ Классификация.
        /// </summary>
        /// <param name="groupPropertyOwner"></param>
        /// <returns></returns>
        bool CanCreateMultiCatalogedElement(IGroupPropertyOwner groupPropertyOwner);

        /// <summary>
        /// Проверка возможности перемещения элемента в этот каталог \\ Классификация.
        /// </summary>
        /// <param name="groupPropertyOwner"></param>
        void CheckCanMoveElementToThisGroup(IGroupPropertyOwner groupPropertyOwner);

        /// <summary>
        /// Проверка возможности перемещения элемента в этот каталог \\ Классификация.
        /// </summary>
        /// <param name="groupPropertyOwner"></param>
        /// <returns></returns>
        bool CanMoveElementToThisGroup(IGroupPropertyOwner groupPropertyOwner);
    }
}
