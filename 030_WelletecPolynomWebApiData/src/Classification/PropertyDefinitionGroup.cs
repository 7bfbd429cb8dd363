using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Группа определений свойств.
    /// </summary>
    public class PropertyDefinitionGroup: ClassifiableGroup, IHaveId
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }
}
