using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис работы с объектами для работы со свойствами
    /// </summary>
    public interface IPropertyDataService : IDataService<IIdentifiableObject>
    {
        /// <summary>
        /// Назначить значение свойства
        /// </summary>
        Task AssignPropertyValue(
            IAblePropertyValues values,
            IIdentifiableObject propertyOwnerId,
            IIdentifiableObject propertyDefinitionId,
            IIdentifiableObject propertyValue,
            IIdentifiableObject currentConceptId,
            bool checkReadonly);

        /// <summary>
        /// Назначить значение свойства
        /// </summary>
        Task AssignPropertyValue(
            IAblePropertyValuesRequest values,
            IIdentifiableObject propertyOwnerId,
            IIdentifiableObject propertyDefinitionId,
            IIdentifiableObject propertyValue,
            IIdentifiableObject currentConceptId,
            bool checkReadonly);

        /// <summary>
        /// Назначить свойство из библиотеки
        /// </summary>
        /// <param name="linkedProperty">Свойство</param>
        /// <param name="propertyOwnerId">Объект на котором назначается свойство</param>
        /// <param name="propertyDefinitionId">Объект который назначается</param>
        /// <param name="currentConceptId">Контекст назначения свойств</param>
        void AssignLinkedPropertyValue(
            IIdentifiableObject linkedProperty,
            IIdentifiableObject propertyOwnerId,
            IIdentifiableObject propertyDefinitionId,
            IIdentifiableObject currentConceptId);

        /// <summary>
        /// Назначить формульное свойство
        /// </summary>
        /// <param name="propertyFormulaInfo">Информация о формуле</param>
        /// <param name="propertyOwnerId">Объект на котором назначается свойство</param>
        /// <param name="propertyDefinitionId">Объект который назначается</param>
        /// <param name="currentConceptId">Контекст назначения свойств</param>
        void AssignFormulaPropertyValue(
            IPropertyFormulaInfo propertyFormulaInfo,
            IIdentifiableObject propertyOwnerId,
            IIdentifiableObject propertyDefinitionId,
            IIdentifiableObject currentConceptId);
    }
}
