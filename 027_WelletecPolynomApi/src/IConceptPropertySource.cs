using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Источник свойства понятия классификации
    /// </summary>
    public interface IConceptPropertySource : IContractPropertySource, ISinglePropertyValueOwner
    {
        /// <summary>
        /// Флаг унаследованного свойства
        /// </summary>
        bool IsInherited { get; }

        /// <summary>
        /// Владелец источника свойства
        /// </summary>
        IConcept Concept { get; }

        /// <summary>
        /// Коллекция статистики
        /// </summary>
        IReadOnlyList<IStatisticItem> Statistic { get; }

        /// <summary>
        /// Переопределить отображаемое имя для понятия и его наследников
        /// </summary>
        /// <param name="newDisplayName">Новое отображаемое имя</param>
        void SetDisplayNameIncludingInheritors(string newDisplayName);

        /// <summary>
        /// Указать, что свойство должно быть связано с указанным свойством другого объекта, при этом текущий объект находится на одном конце связи, а связанный объект — на другом
        /// </summary>
        /// <param name="otherEndLinkableItem">Связанный объект</param>
        /// <param name="thisEndLinkableItem">Объект, который связан</param>
        /// <exception cref="WelletecPolynomException">
        /// Если определения свойств не совместимы: <see cref="PropertyIncompatibilityReason.SourceAssignmentByContent"/>
        /// </exception>
        void AssignLinkedProperty(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem);
    }
}
