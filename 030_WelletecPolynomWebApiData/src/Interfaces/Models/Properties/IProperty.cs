using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties
{
    /// <summary>
    /// Only Property is registered as a derived type, so a JSON payload carrying any other
    /// discriminator is read as the base contract instead of failing. EvaluationPropertyInfo has no
    /// setter, so deserialization can only fill it through Property itself, not through this
    /// interface.
    /// </summary>
    [JsonDerivedType(typeof(Property))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IProperty : IIdentifiableObject, IHaveId
    {
        /// <summary>
        /// Тип свойства
        /// </summary>
        PropertyType Type { get; set; }

        /// <summary>
        /// Класс - владелец свойства
        /// </summary>
        IIdentifiableObject Contract { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        IPropertyDefinition Definition { get; set; }

        /// <summary>
        /// Ссылка на свойство от класса
        /// </summary>
        ILinkedPropertyInfo LinkedPropertyInfo { get; set; }

        /// <summary>
        /// Значение
        /// </summary>
        IPropertyValue Value { get; set; }

        /// <summary>
        /// Является ли свойство свойством владельца
        /// </summary>
        bool IsOwn { get; set; }

        /// <summary>
        /// Связанное свойство
        /// </summary>
        bool IsLinked { get; set; }

        /// <summary>
        /// Источник свойства
        /// </summary>
        IContractPropertySource ContractPropertySource { get; set; }

        /// <summary>
        /// Информация о свойствах (в рамках подклассификации, например ПТС, класса, справочника, прототипа)
        /// </summary>
        IEvaluationPropertyInfo EvaluationPropertyInfo { get; }
    }
}
