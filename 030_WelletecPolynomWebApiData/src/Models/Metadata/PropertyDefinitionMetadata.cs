/*
 * Describes how a property definition is presented and compared: its type, display name, whether
 * it can be compared, and the compare operations metadata, which starts as an empty list.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;

namespace Welletec.Polynom.Web.Api.Data.Models.Metadata
{
    public class PropertyDefinitionMetadata : IPropertyDefinitionMetadata
    {
        public PropertyType PropertyType { get; set; }
        public bool IsComparable { get; set; }
        public string DisplayName { get; set; }
        public List<ICompareOperationMetadata> CompareOperationsMetadata { get; set; } = [];
    }
}
