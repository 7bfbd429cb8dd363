using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Locations;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

/// <summary>
/// Интерфейс точки зрения.
/// </summary>
public interface IViewpoint
    : IPropertyOwner
    , IClassificationItem
    , IAbleToHaveElementFactoryLocation, Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, SerialNumbersPackage.ISerialNumberOwner, ClassIds.IAbleToHaveUniqueId, Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Catalogization.Security.ISecuritableElement
{
    /// <summary>
    /// Получает данные точки зрения.
    /// </summary>
    IViewpointData Data { get; }

    /// <summary>
    /// Получает все элементы, соответствующие точке зрения, рекурсивно. 
    /// </summary>
    IModelCollection<IElement> ElementsStored { get; }

    /// <summary>
    /// Получает все элементы, соответствующие точке зрения, рекурсивно. 
    /// </summary>
    IModelCollection<IElement> Elements { get; }

    /// <summary>
    /// Получает или задает владеющую группу точек зрения.
    /// </summary>
    IViewpointGroup OwnerGroup { get; set; }

    /// <summary>
    /// Получает данные элемента стандарта, привязанного к данной точке зрения.
    /// </summary>
    IModelCollection<IViewpointItem> ViewpointItemData { get; }

    #region Методы
    /// <summary>
    /// Returns the link between this viewpoint and the given element, creating it if none exists
    /// yet. Compare GetRoleClassificationItem, which only looks the link up and does not create
    /// one.
    /// </summary>
    IViewpointItem EnsureRoleClassificationItem(IElement obj);
    /// <summary>
    /// Looks up the link between this viewpoint and the given element without creating it, as
    /// opposed to EnsureRoleClassificationItem.
    /// </summary>
    IViewpointItem GetRoleClassificationItem(IElement obj);
    /// <summary>
    /// Removes the link to the given element. The boolean result tells callers whether there was a
    /// link to remove.
    /// </summary>
    bool RemoveRoleClassificationItem(IElement obj);

    /// <summary>
    /// Assigned-concept notifications are switched off and back on as a pair. Every call here
    /// should be matched by EnableNotificationsAssignedConcept, or listeners stay silent for this
    /// viewpoint.
    /// </summary>
    void DisableNotificationsAssignedConcept();
    void EnableNotificationsAssignedConcept();
    /// <summary>
    /// Raises the assigned-concept reset event directly. This lets listeners catch up after a batch
    /// of changes made while notifications were disabled.
    /// </summary>
    void EmitEventAssignedConceptReset();

    /// <summary>
    /// Привязать точку зрения к элементу стандарта.
    /// </summary>
    /// <param name="element">Элемент.</param>
    void LinkViewpointToClassificationItem(IElement element);

    /// <summary>
    /// Отвязать точку зрения от элемента классификации.
    /// </summary>
    /// <param name="element">Элемент.</param>
    /// <returns>Признак того, что точка зрения была успешно отвязана от элемента.</returns>
    bool UnlinkViewpointFromClassificationItem(IElement element);

    /// <summary>
    /// Копирование точки зрения.
    /// </summary>
    /// <param name="destGroup">Группа назначения.</param>
    /// <param name="nameOfTheCopy">Имя копии.</param>
    /// <param name="options">Настройки копирования.</param>
    /// <param name="checkProtectionCallback">Обработчик проверки защиты.</param>
    /// <returns>Копия точки зрения.</returns>
    IViewpoint CopyTo(IViewpointGroup destGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options, ICheckProtectionCallback checkProtectionCallback);

    /// <summary>
    /// Перемещение точки зрения.
    /// </summary>
    /// <param name="value">Новая группа точки зрения.</param>
    void MoveTo(IViewpointGroup value);
    #endregion
}
