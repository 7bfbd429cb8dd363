using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Группа связей.
    /// </summary>
    public class LinkDefinitionGroup: NamedObject
    {
        /// <summary>
        /// Родительская группа связи.
        /// </summary>
        public IdentifiableObject ParentGroup { get; set; }
    }
}
