using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties
{
    /// <summary>
    /// PropertySource is the only registered subtype; unknown discriminators fall back to the base
    /// type. Definition here is the variant with items, so a source carries its full list of
    /// allowed values.
    /// </summary>
    [JsonDerivedType(typeof(PropertySource))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IPropertySource : IHaveId, IHaveAbsoluteCode, IAccessControlObject
    {
        /// <summary>
        /// Описание свойства
        /// </summary>
        IPropertyDefinitionWithItems Definition { get; set; }

        /// <summary>
        /// Класс владелец
        /// </summary>
        INamedObject OwnerContract { get; set; }

        /// <summary>
        /// Является ли связанным
        /// </summary>
        bool IsLinked { get; set; }

        /// <summary>
        /// Конец определения связи
        /// </summary>
        INamedObject LinkDefinitionEnd { get; set; }

        /// <summary>
        /// Свойство связанного класса
        /// </summary>
        IIdentifiableObject LinkedConceptPropertySource { get; set; }
    }
}
