using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    /// <summary>
    /// Интерфейс для описания условия сравнения
    /// </summary>
    public class IntfComparingConditionDefinitionMetadataMeta : InterfaceMeta
    {
		/// <summary>
		/// Each instance registers its own attribute descriptor at construction, so the property is
		/// set once and never changes afterwards.
		/// </summary>
		public IntfComparingConditionDefinitionMetadataMeta() : base()
        {
            // The registered name matches the property name, and the same name is registered on
            // the property definition descriptor.
            CompareOperationsMetadata = RegisterAttributeMeta("CompareOperationsMetadata", MemberTypes.Attribute | MemberTypes.Undefined);
        }

        /// <summary>
        /// Набор поддерживаемых операций сравнения
        /// </summary>
        public AttributeMeta CompareOperationsMetadata { get; }
    }
}
