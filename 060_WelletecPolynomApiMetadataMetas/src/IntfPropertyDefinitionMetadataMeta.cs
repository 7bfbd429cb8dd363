using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    /// <summary>
    /// Интерфейс для описания свойства
    /// </summary>
    public class IntfPropertyDefinitionMetadataMeta : InterfaceMeta
    {
        /// <summary>
        /// Every descriptor is registered once here, so the getter-only properties stay fixed for
        /// the lifetime of the instance.
        /// </summary>
        public IntfPropertyDefinitionMetadataMeta() : base()
        {
            // All four attributes share the same member type flags; each registered name equals
            // its property name.
            PropertyType = RegisterAttributeMeta("PropertyType", MemberTypes.Attribute | MemberTypes.Undefined);
            IsComparable = RegisterAttributeMeta("IsComparable", MemberTypes.Attribute | MemberTypes.Undefined);
            // This name is also registered on the comparison condition descriptor, so both
            // interfaces expose an attribute with this name.
            CompareOperationsMetadata = RegisterAttributeMeta("CompareOperationsMetadata", MemberTypes.Attribute | MemberTypes.Undefined);
            DisplayName = RegisterAttributeMeta("DisplayName", MemberTypes.Attribute | MemberTypes.Undefined);
        }

        /// <summary>
        /// Тип свойства
        /// </summary>
        public AttributeMeta PropertyType { get; }

        /// <summary>
        /// Можно ли сравнивать
        /// </summary>
        public AttributeMeta IsComparable { get; }

        /// <summary>
        /// Набор поддерживаемых операций сравнения
        /// </summary>
        public AttributeMeta CompareOperationsMetadata { get; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public AttributeMeta DisplayName { get; }
    }
}
